/*
 * Abstract base for flashlight back ends. Subclasses supply initialize, on/off and dispose. The
 * base keeps the int state flags (0 or 1, so Interlocked can swap them), the Initialized callback
 * raised through OnInitialized, and static last-error fields shared by every instance.
 */
using System;

namespace SystemView
{
    public abstract class Flashlight
    {
        protected int initialized;
        public EventHandler<EventArgs> Initialized;
        protected int initializing;
        public static string LastErrorMsg;
        public static string LastExceptionStackTr;
        protected bool lighton;

        public abstract void DisposeFlash();

        public abstract bool Initialize();

        public abstract bool IsLightOn();

        public bool IsInitialized()
        {
            return initialized == 1;
        }

        public bool IsInitializing()
        {
            return initializing == 1;
        }

        protected void LogException(Exception ex, string exmsg)
        {
            // Joins the exception's text to the caller's context suffix; a later failure in any
            // instance overwrites both fields.
            LastErrorMsg = ex + exmsg;
            LastExceptionStackTr = ex.StackTrace;
        }

        protected void OnInitialized(EventArgs e)
        {
            if (Initialized != null)
            {
                Initialized(this, e);
            }
        }

        public abstract void TurnOff();

        public abstract void TurnOn();
    }
}
