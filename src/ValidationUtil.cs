/*
 * Rejects names that contain any reserved punctuation character.
 */
using System;
using System.Linq;
using System.Web;

public static class ValidationUtil
{
    private const string ReservedChars = "$/\\~!@#%^&*()+-<>,.?;'\"\"[]{}`";

    public static bool CheckName(string name)
    {
        for (int i = 0; i < ReservedChars.Length; i++)
        {
            // Returns false at the first reserved character found, so "a.b" fails while "ab_1"
            // passes. A null name throws.
            if (name.Contains(ReservedChars[i].ToString()))
            {
                return false;
            }
        }
        return true;
    }
}
