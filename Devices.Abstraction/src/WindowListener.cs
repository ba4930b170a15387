/*
 * Subclasses an existing native window by attaching to its handle. It raises MsgReceived for each
 * message whose id was passed at construction. Dispose and the finalizer detach from the handle
 * only once.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace GARDAREN.ZALVATIA.Devices.Abstraction.Library
{
    internal class WindowListener : NativeWindow, IDisposable
    {
        public delegate void MsgReceivedHandler(Message msg);
        public event MsgReceivedHandler MsgReceived;

        private IntPtr _hWnd;
        private int[] _msgIds;        

        public WindowListener(IntPtr hWnd, params int[] msgIds)
        {
            _hWnd = hWnd;
            _msgIds = msgIds;            

            AssignHandle(_hWnd);
        }

        ~WindowListener()
        {
            Dispose();
        }

        protected override void WndProc(ref Message m)
        {            
            if (this._msgIds.Contains(m.Msg))
            {
                OnMsgReceived(m);
            }

            // Every message, watched or not, still goes on to default processing after the event
            // is raised.
            base.WndProc(ref m);
        }

        public void Dispose()
        {
            // A zeroed handle makes repeated Dispose calls, including the one from the finalizer,
            // do nothing.
            if (_hWnd == IntPtr.Zero)
                return;            
            
            ReleaseHandle();
            _hWnd = IntPtr.Zero;
        }

        private void OnMsgReceived(Message msg)
        {
            if (MsgReceived != null)
                MsgReceived(msg);
        }
    }
}
