namespace RenbeTo.NanoMaintenance
{
   /// <summary>
   /// Serial rates for the bootloader link. The values are the rates themselves, because
   /// BootloaderConnection passes (int)baudRate straight to FlashMagic; 0 means not assigned.
   /// </summary>
   public enum BaudRate : uint
   {
      BaudRateNotAssigned = 0,
      BAUD_RATE_UNKNOWN = 0,
      Baud_9600 = 9600,
      Baud_19200 = 19200,
      Baud_28800 = 28800,
      Baud_38400 = 38400,
      Baud_57600 = 57600,
      Baud_115200 = 115200
   }
}
