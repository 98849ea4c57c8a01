namespace EvreTix.Model
{
    /// <summary>
    /// 会议室 (表 RoomInfo)
    /// </summary>
    public class M_RoomInfo
    {
        public int ID { get; set; }
    }
}
