using System;
using System.Windows.Forms;
using ElfMapConverter_Root.Properties;
using System.Threading;

namespace ElfMapConverter_Root
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both handlers route crashes to console text instead of a dialog.
            Application.ThreadException += new ThreadExceptionEventHandler( Application_ThreadException );

            Thread.GetDomain().UnhandledException += new UnhandledExceptionEventHandler( Application_UnhandledException );

                // The process exit code is 0 when the map was generated and 1 when it was not.
                bool blResult = MainProc.ConsoleMainProcess();

                System.Environment.Exit( blResult ? 0 : 1 );
        }

        public static void Application_ThreadException( Object sender, ThreadExceptionEventArgs e )
        {
            ShowErrorMessage( e.Exception, "Notification of the exception from Application_ThreadException." );
        }

        //
        // Handle all exception from background thread.
        //
        public static void Application_UnhandledException( Object sender, UnhandledExceptionEventArgs e )
        {
            // ExceptionObject need not be an Exception, and such objects are not reported.
            Exception ex = e.ExceptionObject as Exception;
            if( ex != null )
            {
                ShowErrorMessage( ex, "Notification of the exception from Application_UnhandledException." );
            }
        }

        public static void ShowErrorMessage( Exception ex, string extraMessage )
        {
            Console.WriteLine( Resources.MSG_UNEXPECTED_ERROR + "\r\n\r\n" + extraMessage + "\r\n\r\n----------------\r\n\r\n" + "An error occurred in this application. Please let the developer know that error.\r\n" + "Error information:\r\n\r\n" + ex.Message + "\r\n\r\nStack trace:\r\n" + ex.StackTrace );
            // Exiting from inside the handler ends the process with code 1 after a crash.
            System.Environment.Exit( 1 );
        }
    }
}
