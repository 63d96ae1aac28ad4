/*
 * Opens a bootloader session through the FlashMagic native library when constructed, and throws
 * unless the returned result code is 1. Disposal ends the session, but only through an explicit
 * Dispose call, and only if Reset was not called first.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace RenbeTo.NanoMaintenance
{
   internal class BootloaderConnection:IDisposable
   {
      public BootloaderConnection(uint comPortNumber,BaudRate baudRate,
         double oscillatorFrequency)
      {
         // The port must be 1 to 32; these assertions run in debug builds only.
         Debug.Assert(comPortNumber >= 1u && comPortNumber <= 32u);
         Debug.Assert((uint)baudRate != 0);
         Debug.Assert(oscillatorFrequency > 0);         

         FlashMagic.ConnectOptions opts=new FlashMagic.ConnectOptions();
         opts.usingicp=0;
         opts.interfacetype=0;

         IntPtr pRes=FlashMagic.Connect(oscillatorFrequency,
            (int)comPortNumber,
            (int)baudRate,
            0x3EF,
            0,
            12,
            0,
            0,
            0,
            0,
            0,
            115200,
            ref opts);

         // Connect returns a pointer to a native result struct, which is copied into a managed
         // value before its code is checked.
         FlashMagic.Result res=(FlashMagic.Result)Marshal.
            PtrToStructure(pRes,typeof(FlashMagic.Result));
         if(res.result!=1)
         {
            throw new Exception("Bootloader connection error code: "+
               res.result.ToString());
         }
      }


      ~BootloaderConnection()
      {
         Dispose(false);
      }

      #region IDisposable Members

      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      #endregion
      /// <summary>
      /// Disconnect runs only when disposing is true, never from the finalizer; a result of 1 or -7
      /// passes the assertion.
      /// </summary>
      protected virtual void Dispose(bool disposing)
      {
         if(!_IsDisposed)
         {
            if(disposing)
            {
               if(!_IsReset)
               {
                  FlashMagic.Result res;
                  IntPtr ptrRes=FlashMagic.Disconnect();
                  res=(FlashMagic.Result)Marshal.PtrToStructure(ptrRes,
                     typeof(FlashMagic.Result));
                  Debug.Assert(res.result==1 || 
                     res.result==-7);
               }
            }
         }
         // Set on both paths, so any later Dispose call does nothing.
         _IsDisposed=true;
      }

      private bool _IsDisposed=false;
      private bool _IsReset=false;

      /// <summary>
      /// Only sets a flag; no native call is made here.
      /// </summary>
      public void Reset()
      {
         _IsReset=true;
      }
   }
}
