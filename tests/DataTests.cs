/*
 * Integration tests that talk to a MySQL server through the configured connection string,
 * switching between the evretix and forum databases, and check the SMS outbox file on disk.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using MySql.Data.MySqlClient;
using Xunit;

public class DataTests
{
    /// <summary>
    /// Opens a connection, switches to the named database and returns the first column of the first
    /// row, or null when there is none.
    /// </summary>
    static object Sql(string database, string sql)
    {
        using (MySqlConnection conn = new MySqlConnection(ConfigurationManager.AppSettings["ConnectionString"]))
        {
            conn.Open();
            conn.ChangeDatabase(database);
            return new MySqlCommand(sql, conn).ExecuteScalar();
        }
    }

    [Fact]
    public void StartedCleanerRemovesIdleCallsAndTheirOwnersAvailableRooms()
    {
        VideoUserChecked.start();
        Assert.True(VideoUserChecked.Installed);
        // A random ID keeps these rows apart from earlier runs, and owner+1 serves as a second
        // group.
        int owner = new Random().Next(100000, 900000);
        // No column list, so the values follow the table's column order; the first call is 11 s
        // idle and the second is fresh.
        Sql("evretix", "insert into RoomCall values (" + owner + ", " + owner + ", now(3) - interval 11 second), ("
            + (owner + 1) + ", " + (owner + 1) + ", now(3))");
        // The owner gets one room in state 0 and one in state 1.
        Sql("evretix", "insert into RoomInfo (UserID, State) values (" + owner + ", 0), (" + owner + ", 1)");

        // The tick is called directly instead of waiting for the timer.
        VideoUserChecked.formsTimer_Tick(null);

        Assert.Equal(0L, Sql("evretix", "select count(*) from RoomCall where GroupID = " + owner));
        Assert.Equal(1L, Sql("evretix", "select count(*) from RoomCall where GroupID = " + (owner + 1)));
        // HAVING count(*) = 1 turns the scalar into null unless exactly one room is left, so this
        // checks that only the state-1 room survives.
        Assert.Equal(1, Sql("evretix", "select State from RoomInfo where UserID = " + owner + " having count(*) = 1"));
    }

    [Fact]
    public void ForumCreditsAreChangedAndReadByUsername()
    {
        // The upsert resets the member to 0 credits so the test can be rerun.
        Sql("forum", "insert into cdb_members (username, extcredits2) values ('测试会员', 0) on duplicate key update extcredits2 = 0");
        ChnageExp exp = new ChnageExp();
        Assert.True(exp.ChnageDzExp("测试会员", 42));
        Assert.Equal(42, exp.GetUsercredits("测试会员"));
        Assert.False(exp.ChnageDzExp("无此会员", 42));
        Assert.Equal(0, exp.GetUsercredits("无此会员"));
    }

    [Fact]
    public void AFailedQueryLeavesTheConnectionClosed()
    {
        ChnageExp exp = new ChnageExp();
        // The private tablepre field is swapped for a prefix with no tables, making both calls
        // fail with MySqlException.
        FieldInfo tablepre = typeof(ChnageExp).GetField("tablepre", BindingFlags.NonPublic | BindingFlags.Instance);
        tablepre.SetValue(exp, "nosuch_");
        Assert.Throws<MySqlException>(() => exp.ChnageDzExp("测试会员", 1));
        Assert.Throws<MySqlException>(() => exp.GetUsercredits("测试会员"));
        // After the prefix is restored, a normal query must still work following the two failures.
        tablepre.SetValue(exp, ConfigurationManager.AppSettings["tablepre"]);
        Assert.Equal(0, exp.GetUsercredits("无此会员"));
    }

    [Fact]
    public void SmsIsSentToTheOutboxWhileCreditLasts()
    {
        string outbox = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["SMSOutbox"]);
        // Starts from an empty outbox; the results asserted below are what Send returns in each
        // case.
        File.Delete(outbox);
        Assert.Equal(99, SendWebSMS.Send("13800138000", "验证码 1234"));
        // Each sent message becomes one line holding the number, a tab and the text.
        Assert.Equal(new[] { "13800138000\t验证码 1234" }, File.ReadAllLines(outbox));
        Assert.Equal(3, SendWebSMS.Send("13800138000", " "));
        Assert.Equal(4, SendWebSMS.Send("1380013800a", "x"));
        // Four extra lines make the outbox count grow before the next send, which is then expected
        // to return 0.
        File.AppendAllLines(outbox, Enumerable.Repeat("13800138000\tx", 4));
        Assert.Equal(0, SendWebSMS.Send("13800138000", "x"));
        File.Delete(outbox);
    }
}
