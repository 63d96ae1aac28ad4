using System.Windows.Forms;

namespace RenbeTo.NanoMaintenance
{
   /// <summary>
   /// The firmware-update dialog DlgNanoConnectionManager opens for a VisionEx, and whenever no
   /// controller is connected: DlgNanoFlashManager with the bootloader settings the wizard uses
   /// for the Nano (28800 baud, 11.0592 MHz). useComRuntime is not used: FlashUpdater itself
   /// tries the application first and goes on without it when it does not answer.
   /// </summary>
   public class DlgVexFlashManager : DlgNanoFlashManager
   {
      public void Setup(Form host, string connectionString, uint comPortNumber, bool useComRuntime,
                        string defaultFwDirectory, string sfxPathname)
      {
         Setup(host, connectionString, comPortNumber, BaudRate.Baud_28800, 11.0592, defaultFwDirectory, sfxPathname);
      }
   }
}
