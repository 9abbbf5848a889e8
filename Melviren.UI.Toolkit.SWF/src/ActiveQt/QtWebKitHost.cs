/*
 * Hosts a Qt web browser widget, reached over COM as an ActiveX control, as a toolkit control. The
 * constructor works in a fixed order. It registers the control's class factory through
 * AxFactoryManager, sets Qt's plugin directory, creates the AxHost subclass, parks it in a hidden
 * DummyForm and then calls InitializeControl. After the AxHost has attached its COM interface,
 * WebBrowserPtr and MelvirenCtrlObjectPtr read native pointers out of it. InternalSWFControl and
 * ControlCallbackObj hand the base class the Windows Forms control and the callback stored by
 * SetCallbackObject.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using swf = System.Windows.Forms;
using Melmedex.UI.Toolkit.QTC;
using Melmedex.UI.Toolkit.Interfaces.WebBrowser;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit.SWF.ActiveQt
{
    public class QtWebKitHost : Control
    {
        /// <summary>
        /// The GUID here is the same class id held in CLSID_AxMelvirenQtWebBrowser, which the
        /// constructor passes to AxHost; both must name the class that AxFactoryManager registers.
        /// </summary>
        [System.Windows.Forms.AxHost.ClsidAttribute("{34d334a4-2409-4de0-893b-8a6897bc50fe}")]
        private class ax_melviren_qt_WebBrowser : System.Windows.Forms.AxHost
        {
            /// <summary>
            /// IUnknown-based interface taken from the hosted control; each method returns a native
            /// pointer as a 64-bit integer, which the properties below cast to IntPtr.
            /// </summary>
            [Guid("8F1F0F86-7809-4fac-9966-ECA51CE19C6A")]
            [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            interface IMelvirenToolkitWidget
            {
                [MethodImpl(MethodImplOptions.PreserveSig)]
                [DispId(1)]
                long melvirenControlObject_qlonglong();
                [MethodImpl(MethodImplOptions.PreserveSig)]
                [DispId(2)]
                long qWidget_qlonglong();
            }

            /// <summary>
            /// Stays null until AttachInterfaces succeeds, and both pointer properties throw
            /// InvalidActiveXStateException while it is null.
            /// </summary>
            IMelvirenToolkitWidget ocx = null;
            public ax_melviren_qt_WebBrowser() : base(CLSID_AxMelvirenQtWebBrowser) { }
            public IntPtr QWidgetPtr
            {
                get
                {
                    if (ocx == null)
                        throw new InvalidActiveXStateException("qWidget_qlonglong", ActiveXInvokeKind.PropertyGet);
                    return (IntPtr)ocx.qWidget_qlonglong();
                }
            }

            public IntPtr MelvirenCtrlObjectPtr
            {
                get
                {
                    if (ocx == null)
                        throw new InvalidActiveXStateException("melvirenControlObject_qlonglong", ActiveXInvokeKind.PropertyGet);
                    return (IntPtr)ocx.melvirenControlObject_qlonglong();
                }
            }

            /// <summary>
            /// AxHost calls this once the ActiveX object exists; if GetOcx or the cast fails, the
            /// exception is swallowed and ocx stays null, so the failure only shows when a pointer
            /// property is read.
            /// </summary>
            protected override void AttachInterfaces()
            {
                try
                {
                    ocx = (IMelvirenToolkitWidget)GetOcx();
                }
                catch (Exception)
                {
                }
            }
        }

        static string CLSID_AxMelvirenQtWebBrowser = "34d334a4-2409-4de0-893b-8a6897bc50fe";

        ax_melviren_qt_WebBrowser _webBrowser;
        IControlCallback _callbackObj;

        void SetPluginDirectory()
        {
            // Example: with the root variable set to R on Windows this gives the full path of
            // R/tp/qt_fw/5.5.1/Win64/plugins, and on Unix R/tp/qt_fw/5.9.6/Linux64/plugins.
            string QtDir = Path.GetFullPath(Path.Combine(
                ApplicationConfiguration.DefaultConfiguration.AwpRootEnvironmentVariableValue,
                "tp",
                "qt_fw", ApplicationConfiguration.DefaultConfiguration.IsUnix ? Path.Combine("5.9.6", "Linux64", "plugins") : Path.Combine("5.5.1", "Win64", "plugins")
                ));

            // A missing directory skips the Qt call entirely and is not reported.
            if(!Directory.Exists(QtDir))
            {
                return;
            }

            Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_setPluginDirectory(IntPtr.Zero, QtDir);
        }

        public QtWebKitHost()
        {
            // Must come first, because the AxHost created below is instantiated from this class
            // id, which resolves through the factory registered here; a false result throws.
            if(!AxFactoryManager.RegisterClass(CLSID_AxMelvirenQtWebBrowser))
            {
                throw new Exception("Failed to register AxMelvirenQtWebBrowser");
            }
            //Initializes a WebBrowser control through COM, via ActiveQt (QAxFactory, QAxObject, QAxWidget).
            SetPluginDirectory();
            _webBrowser = new ax_melviren_qt_WebBrowser();
            // Adding the control makes DummyForm show itself, which gives the AxHost a window; the
            // next line hides the form again.
            DummyForm dummy = new DummyForm(_webBrowser);
            dummy.Visible = false;
            InitializeControl();
        }

        public IntPtr WebBrowserPtr
        {
            get
            {
                return _webBrowser.QWidgetPtr;
            }
        }

        public IntPtr MelvirenCtrlObjectPtr
        {
            get
            {
                return _webBrowser.MelvirenCtrlObjectPtr;
            }
        }

        /// <summary>
        /// Sets the IControlCallback object.
        /// </summary>
        /// <param name="obj">The IControlCallback object.</param>
        public void SetCallbackObject(IWebBrowserCallback obj)
        {
            _callbackObj = obj;
        }

        public override void Dispose()
        {
            _webBrowser.Dispose();
        }

        internal override swf.Control InternalSWFControl
        {
            get
            {
                return _webBrowser;
            }
        }

        protected override IControlCallback ControlCallbackObj
        {
            get
            {
                return _callbackObj;
            }
        }
    }
}
