using System;

namespace LiveChat.Update
{
    /// <summary>
    /// 升级程序入口：显示升级窗口
    /// </summary>
    public static class App
    {
        [STAThread]
        public static void Main()
        {
            new WpfApplication().Run(new UpdateWindow());
        }
    }
}
