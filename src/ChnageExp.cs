/*
 * Reads and overwrites one member's extcredits2 value in a MySQL table named by the configured
 * prefix plus "members", through a single connection that the constructor builds from app
 * settings. Field initializers run before the constructor body, so the settings are already loaded
 * when the connection string is assembled. Each public method opens that shared connection, runs
 * one parameterized command and closes it in a finally block, so each call expects the connection
 * to be closed when it starts.
 */
using System;
using System.Linq;
using System.Web;
using System.Configuration;
using System.Data;
using EvreTix.BLL;
using MySql.Data.MySqlClient;
using System.Data.Common;
/// <summary>
///ChnageExp 的摘要说明
/// </summary>
public class ChnageExp
{
	public ChnageExp()
	{
        mysqlconn = new MySql.Data.MySqlClient.MySqlConnection("Server=" + DZSource + ";UserID=" + DZUser + ";Password=" + DZPassword + ";Port=" + DZPort + ";DataBase=" + DZCatalog + ";charset=utf8;");
	}

    MySql.Data.MySqlClient.MySqlConnection mysqlconn;
   
    string DZSource = System.Configuration.ConfigurationManager.AppSettings["DZSource"];
    string DZCatalog = System.Configuration.ConfigurationManager.AppSettings["DZCatalog"];
    string DZUser = System.Configuration.ConfigurationManager.AppSettings["DZUser"];
    string DZPassword = System.Configuration.ConfigurationManager.AppSettings["DZPassword"];
    string DZPort = System.Configuration.ConfigurationManager.AppSettings["DZPort"];
    string tablepre = System.Configuration.ConfigurationManager.AppSettings["tablepre"];//数据表前缀
    string UC_Money = System.Configuration.ConfigurationManager.AppSettings["UC_Money"];//会员卡与积分对应关系
    
    /// <summary>
    ///更改用户积分
    /// </summary>
    /// <returns></returns>
    public bool ChnageDzExp(string username, int credits)
    {

        mysqlconn.Open();
       
       
        MySql.Data.MySqlClient.MySqlCommand mysqlcommand = new MySql.Data.MySqlClient.MySqlCommand();

        mysqlcommand.Connection = this.mysqlconn;

        // Only the table name is concatenated in; with tablepre "pre_" the statement targets
        // "pre_members", while username and credits are bound as parameters.
        mysqlcommand.CommandText = "update " + tablepre + "members set extcredits2=?credits where username=?username";
        MySql.Data.MySqlClient.MySqlParameter[] parameters = {
                    new MySql.Data.MySqlClient.MySqlParameter("?username",MySql.Data.MySqlClient.MySqlDbType.String  ),
                    new MySql.Data.MySqlClient.MySqlParameter("?credits",MySql.Data.MySqlClient.MySqlDbType.Int32  )
                

                };

        // Values are set by array position, so index 0 must stay the username parameter and index
        // 1 the credits parameter.
        parameters[0].Value = username;
        parameters[1].Value = credits;

        foreach (MySql.Data.MySqlClient.MySqlParameter parameter in parameters)
        {
            mysqlcommand.Parameters.Add(parameter);
        }
        mysqlcommand.CommandType = CommandType.Text;

        int result;
        try
        {
            result = mysqlcommand.ExecuteNonQuery();
        }
        finally
        {
            // Closing in finally releases the connection even when the command throws; the
            // exception still reaches the caller.
            mysqlconn.Close();
        }
        // ExecuteNonQuery returns the affected row count, so false means no row was reported as
        // affected for that username.
        if (result > 0)
            return true;
        else
            return false;
    }



    /// <summary>
    /// 获取用户积分
    /// </summary>
    /// <param name="username"></param>
    /// <returns></returns>
    public int GetUsercredits(string username)
    {
        mysqlconn.Open();
       
        MySql.Data.MySqlClient.MySqlCommand mysqlcommand = new MySql.Data.MySqlClient.MySqlCommand();

        mysqlcommand.Connection = this.mysqlconn;

        mysqlcommand.CommandText = "select extcredits2 from " + tablepre + "members where username=?username";
        MySql.Data.MySqlClient.MySqlParameter[] parameters = {
                    new MySql.Data.MySqlClient.MySqlParameter("?username",MySql.Data.MySqlClient.MySqlDbType.String  )

                };

        parameters[0].Value = username;


        foreach (MySql.Data.MySqlClient.MySqlParameter parameter in parameters)
        {
            mysqlcommand.Parameters.Add(parameter);
        }
        mysqlcommand.CommandType = CommandType.Text;

        int result;
        try
        {
            // ExecuteScalar yields the first column of the first row, or null when no member
            // matches; ObjectToInt32 maps null to 0, so an unknown user and a user with 0 credits
            // give the same result.
            result = ObjectToInt32(mysqlcommand.ExecuteScalar());
        }
        finally
        {
            mysqlconn.Close();
        }

        return result;
    }
    public static int ObjectToInt32(Object obj)
    {
        int returnValue = 0;
        // Null and DBNull give 0; anything else goes through ToString and Int32.TryParse, so "42"
        // gives 42 while "12.5" or an out-of-range value leaves 0.
        if (!Object.Equals(obj, null) && !Object.Equals(obj, System.DBNull.Value))
        {
            Int32.TryParse(obj.ToString(), out returnValue);
        }

        return returnValue;
    }
}
