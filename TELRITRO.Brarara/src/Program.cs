namespace TELRITRO.Brarara
{
    internal static class Program
    {
        /// <summary>
        /// The program's entry point. The first argument, if any, is a project file or an upload
        /// log (.Bin) to open instead of showing the start-up dialog.
        /// </summary>
        [System.STAThread]
        private static void Main(string[] args)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            System.Windows.Forms.Application.Run(new FrmMain(args.Length > 0 ? args[0] : null));
        }
    }
}
