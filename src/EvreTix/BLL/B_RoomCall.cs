/*
 * Reads and deletes rows of the RoomCall table through DbHelper, finding calls whose last activity
 * is older than a given age and removing every call row of a group.
 */
using System.Data;
using MySql.Data.MySqlClient;

namespace EvreTix.BLL
{
    /// <summary>
    /// 视频会话 (表 RoomCall)
    /// </summary>
    public class B_RoomCall
    {
        /// <summary>
        /// 最后活动时间早于现在减去 milliseconds 毫秒的会话；第0列为组ID，第1列为用户ID
        /// </summary>
        public DataTable GetDataTableByDataTimeNow(int milliseconds)
        {
            // The interval is ms × 1000 microseconds, so 10000 ms gives 10,000,000 µs (10 s), and
            // rows last active more than 10 s before now(3), which has millisecond precision, are
            // returned.
            return DbHelper.Query("select GroupID, UserID from RoomCall where LastTime < now(3) - interval ?ms * 1000 microsecond",
                new MySqlParameter("?ms", milliseconds));
        }

        /// <summary>
        /// 删除该组的会话
        /// </summary>
        public int DeleteByGroupID(int groupId)
        {
            return DbHelper.Execute("delete from RoomCall where GroupID = ?GroupID", new MySqlParameter("?GroupID", groupId));
        }
    }
}
