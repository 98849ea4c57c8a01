/*
 * Reads the IDs of one user's rooms in a given state into M_RoomInfo objects and deletes one room
 * by its ID, both through DbHelper.
 */
using System.Collections.Generic;
using System.Data;
using EvreTix.Common;
using EvreTix.Model;
using MySql.Data.MySqlClient;

namespace EvreTix.BLL
{
    /// <summary>
    /// 会议室 (表 RoomInfo)
    /// </summary>
    public class B_RoomInfo
    {
        /// <summary>
        /// 用户拥有的、状态为 state 的会议室 (0: 可用)
        /// </summary>
        public List<M_RoomInfo> GetSelectListByUserId(int userId, int state)
        {
            List<M_RoomInfo> list = new List<M_RoomInfo>();
            // Only the ID column is selected, so each returned M_RoomInfo carries nothing but its
            // ID.
            DataTable dt = DbHelper.Query("select ID from RoomInfo where UserID = ?UserID and State = ?State",
                new MySqlParameter("?UserID", userId), new MySqlParameter("?State", state));
            foreach (DataRow dr in dt.Rows)
            {
                // CLng gives 0 for a value that is not an int, so an unparsable ID shows up as a
                // room with ID 0 rather than an error.
                list.Add(new M_RoomInfo { ID = DataConverter.CLng(dr["ID"].ToString()) });
            }
            // With no matching rows the list is empty, never null.
            return list;
        }

        /// <summary>
        /// 删除该ID的会议室
        /// </summary>
        public int DeleteByGroupID(int id)
        {
            // Despite the method's name, this matches the room's own ID column, not a group ID.
            return DbHelper.Execute("delete from RoomInfo where ID = ?ID", new MySqlParameter("?ID", id));
        }
    }
}
