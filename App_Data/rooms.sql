-- 视频会话与会议室表 (站点数据库)，由 site.sh 载入
CREATE TABLE IF NOT EXISTS RoomCall (
    GroupID INT NOT NULL,              -- 访问组(会议室)ID
    UserID INT NOT NULL,               -- 会话拥有者ID
    LastTime DATETIME(3) NOT NULL DEFAULT NOW(3)  -- 最后活动时间
) DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS RoomInfo (
    ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    UserID INT NOT NULL,               -- 拥有者ID
    State INT NOT NULL DEFAULT 0       -- 0: 可用
) DEFAULT CHARSET=utf8mb4;
