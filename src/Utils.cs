/*
 * Detects ASP.NET AJAX callback requests by the presence of the X-MicrosoftAjax header, and packs
 * or unpacks byte arrays as GZip data. Decompress relies on the four-byte uncompressed length that
 * GZip writes at the end of its output, so it expects complete GZip output such as Compress
 * returns.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.IO;
using System.IO.Compression;

/// <summary>
/// Utils 的摘要说明
/// </summary>
public class Utils
{
    /// <summary>
    /// 判断请求是否为callback
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public static bool IsMsAjaxCallback(System.Web.HttpRequest request)
    {
        return (request != null && (request.Headers["X-MicrosoftAjax"]) != null);
    }

    /// <summary>
    /// 压缩数据
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static byte[] Compress(byte[] data)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress, true))
            {
                gz.Write(data, 0, data.Length);
                // Disposing the GZip stream writes the final block and trailer into ms before
                // ToArray reads it; leaveOpen true leaves ms to its own using block.
                gz.Dispose();
                return ms.ToArray();
            }
        }
    }

    /// <summary>
    /// 解压数据
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static byte[] Decompress(byte[] data)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            // GZip stores the uncompressed length little-endian in the last four bytes, so for
            // 1000 original bytes they read E8 03 00 00, which BitConverter on a little-endian
            // machine turns into 1000.
            int size = BitConverter.ToInt32(data, data.Length - 4);
            ms.Write(data, 0, data.Length);
            byte[] outData = new byte[size];

            ms.Position = 0;
            using (GZipStream gz = new GZipStream(ms, CompressionMode.Decompress))
            {
                int offset = 0;
                int read;
                // Read may return fewer bytes than requested, so the loop continues until the
                // buffer is full or the stream ends.
                while (offset < outData.Length && (read = gz.Read(outData, offset, outData.Length - offset)) > 0)
                    offset += read;
            }
            return outData;
        }
    }
}
