<%@ Page Language="C#" Inherits="BasePage" %>
<!DOCTYPE html>
<html>
<head><title>EvreTix</title></head>
<body>
    <p>当前用户 (currentUser): <%= currentUser %></p>
    <p>启动时间 (StartTime): <%= pubclass.StartTime.ToString("yyyy-MM-dd HH:mm:ss") %></p>
</body>
</html>
