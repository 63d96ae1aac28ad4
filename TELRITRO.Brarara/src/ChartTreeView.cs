using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using AppUtilities;

namespace TELRITRO.Brarara
{
	/// <summary>
	/// The designer attribute keeps the standard TreeView design-time behaviour for this subclass.
	/// </summary>
	[System.ComponentModel.Designer("System.Windows.Forms.Design.TreeViewDesigner, System.Design, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[System.ComponentModel.DefaultProperty("Nodes")]
	[System.ComponentModel.DefaultEvent("AfterSelect")]
	internal sealed class ChartTreeView : TreeView
	{
		private const int WM_PAINT = 0x000F;
		private const int WM_ERASEBKGND = 0x0014;
		private const int WM_PRINTCLIENT = 0x0318;

		Bitmap _Buffer = null;
		Graphics _Graphics = null;
		#region Overrides
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				DisposeInternal();
			base.Dispose(disposing);
		}
		private void DisposeInternal()
		{
			if (_Graphics != null)
				_Graphics.Dispose();
			if (_Buffer != null)
				_Buffer.Dispose();
		}
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (_Buffer == null || _Buffer.Width != this.Width || _Buffer.Height != this.Height)
			{
				// A zero-sized bitmap cannot be created, so a minimised or collapsed control keeps
				// its old buffer.
				if (this.Width != 0 && this.Height != 0)
				{
					// The old graphics and bitmap are released before replacing them so their GDI
					// handles are not leaked.
					DisposeInternal();
					_Buffer = new Bitmap(this.Width, this.Height);
					_Graphics = Graphics.FromImage(_Buffer);
				}
			}
		}

		protected override void WndProc(ref Message Msg)
		{
			switch (Msg.Msg)
			{
				// Swallowing the erase avoids a background flash; the buffer repaints every pixel
				// anyway.
				case WM_ERASEBKGND:
					return;                    // don't progress this msg
				case WM_PAINT:
					// Mono draws the tree itself and has no user32 to paint through.
					if (Environment.OSVersion.Platform == PlatformID.Unix)
						break;
					if (_Graphics == null)
						OnResize(EventArgs.Empty);

					// needed to handle partial paints correctly.
					Win32API.RECT rect = new Win32API.RECT();

					// according to the documentation for BeginPaint: If this update region is marked for erasing
					// (the bErase member is TRUE), BeginPaint sends a WM_ERASEBKGND message to the window.
					if (Win32API.GetUpdateRect(Msg.HWnd, ref rect, false) == 0)
						break;

					// wParam CAN be a valid device context but MSDN CLEARLY states it MUST BE NULL.
					// so we won't assume it can be, but must use the return from BeginPain!
					Win32API.PAINTSTRUCT ps = new Win32API.PAINTSTRUCT();
					IntPtr hDC = Win32API.BeginPaint(Msg.HWnd, ref ps);
					using (Graphics refGraphics = Graphics.FromHdc(hDC))
					{
						// WM_PRINTCLIENT makes the native control render its client area into the
						// off-screen bitmap instead of the screen.
						IntPtr printDC = _Graphics.GetHdc();
						Message workMessage = Message.Create(this.Handle, WM_PRINTCLIENT, printDC, IntPtr.Zero);
						this.DefWndProc(ref workMessage);
						_Graphics.ReleaseHdc(printDC);

						// The clip rectangle is the update region from GetUpdateRect, so handlers
						// can limit work to the invalidated part.
						OnPaint(new PaintEventArgs(_Graphics, Rectangle.FromLTRB(rect.left, rect.top, rect.right, rect.bottom)));

						// drawing the client area onto our Bitmap and drawing that into the designated window.
						refGraphics.DrawImage(_Buffer, 0, 0);
					}
					Win32API.EndPaint(Msg.HWnd, ref ps);
					return;
			}
			base.WndProc(ref Msg);
		}
		#endregion

		#region Public Members
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
		[System.ComponentModel.Browsable(true)]
		public new event PaintEventHandler Paint
		{
			add
			{
				base.Paint += value;
			}
			remove
			{
				base.Paint -= value;
			}
		}
		#endregion
	}
}
