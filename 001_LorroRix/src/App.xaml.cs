/*
 * Registers a handler at startup that writes each unhandled UI-thread exception, with the current
 * user id, to a dump text file through WriteLog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LorroRix.Properties;

namespace LorroRix
{
    // App.xaml 的交互逻辑
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            DispatcherUnhandledException += App_DispatcherUnhandledException;   
        }
        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // The name is dump, then the local time as yyyyMMddHHmmss, then the CPU id and .txt.
            string fileName = String.Format("dump{0:yyyyMMddHHmmss}{1}.txt", DateTime.Now, CMethod.GetCpuID());
            string param = String.Format("uid:{0}", CState.userShare.myUid);
            WriteLog.Write( fileName,param,e.Exception);
        }


    }

}
