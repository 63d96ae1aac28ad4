using System.Runtime.InteropServices;

namespace System.IO.Ports
{
  public partial class Win32SerialPort
  {
    /// <summary>
    /// Writes count bytes of buffer from offset. Write(char[]) and Write(string) end here.
    /// </summary>
    public void Write(byte[] buffer, int offset, int count)
    {
      if (false == this.IsOpen)
      {
        throw new InvalidOperationException();
      }
      Byte[] aBytes = new Byte[count];
      Array.Copy(buffer, offset, aBytes, 0, count);
      uint nWritten = 0;
      if (false == Win32SerialPortInterop.Win32SerialPortInterop.WriteFile(hFile, aBytes, (uint)count, out nWritten, IntPtr.Zero))
      {
        Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
      }
      // Fewer bytes written means the write timeout elapsed.
      if (nWritten != (uint)count)
      {
        throw new TimeoutException();
      }
    }
  }
}
