<%@ Application Language="C#" %>
<script runat="server">
    void Application_Start(object sender, EventArgs e)
    {
        //记录启动时间，启动空闲会话检查
        pubclass.StartTime = DateTime.Now;
        VideoUserChecked.start();
    }
</script>
