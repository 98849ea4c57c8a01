/*
 * Runs a background timer that regularly removes idle room calls and the rooms owned by their
 * users. start creates the timer once; it fires first after one second and then every five
 * seconds. start also reads the Installed app setting, and each tick does nothing unless Installed
 * is true. All state sits in static fields shared across the application, so repeated start calls
 * reuse the same timer.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Threading;
using System.Data;


using EvreTix.Common;
using EvreTix.BLL;

using System.Web.Configuration;
using EvreTix.Model;

/// <summary>
///VideoUserChecked 检查用户连接状态
///</summary>
public static class VideoUserChecked
{
    public static B_RoomCall brc = new B_RoomCall();
    public static B_RoomInfo bri = new B_RoomInfo();
    /// <summary>
    /// Once true it is not read again. While false, each start call reads the setting again.
    /// </summary>
    public static bool Installed = false;
    private static TimerCallback timerDelegate;
    private static System.Threading.Timer stateTimer;
	

    public static void start()
    {
        if (timerDelegate == null)
        {
            timerDelegate = new TimerCallback(formsTimer_Tick);
        }
        if (stateTimer == null)
        {
            stateTimer = new System.Threading.Timer(timerDelegate, null, 1000, 5000);
        }
        if (Installed == false)
        {
            // A missing Installed setting makes ToLower throw here, and a value other than true or
            // false throws in Convert.ToBoolean.
            Installed = Convert.ToBoolean(WebConfigurationManager.AppSettings["Installed"].ToLower());
        }
    }

    public static void formsTimer_Tick(object msg)
    {
        if (Installed)
        {
            // The empty catch swallows every error so that none leaves the timer callback. The
            // next tick simply runs the query again.
            try
            {
                //查询出空闲时间超过10秒的用户,并处理
                using (DataTable dt = brc.GetDataTableByDataTimeNow(10000))
                {
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            DataRow dr = dt.Rows[i];
                            int groupid = DataConverter.CLng(dr[0].ToString());//访问组ID
                            int userid = DataConverter.CLng(dr[1].ToString());//主要是会话ID
                            //找到主体(会话的拥有者),并删除可用的会议
                            List<M_RoomInfo> ris = bri.GetSelectListByUserId(userid, 0);
                            // Rooms owned by the user are deleted before the call group itself is
                            // removed.
                            for (int ii = 0; ii < ris.Count; ii++)
                            {
                                bri.DeleteByGroupID(ris[ii].ID);
                            }
                            //删除会话
                            brc.DeleteByGroupID(groupid);
                        }
                    }
                }
            }
            catch { }
        }
    }
    private static void BkExecQuit()
    {
        // Stops the timer. stateTimer must already have been created by start, or this throws.
        stateTimer.Dispose();
    }
}
