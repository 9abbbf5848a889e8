/*
 * Registers in-process COM class factories obtained straight from MelvirenQtAxFactory.dll, and
 * supplies a hidden host form for ActiveX controls. AxFactoryManager keeps one static instance
 * that loads the DLL once and calls its exported DllGetClassObject for each new class id. It then
 * registers the returned IClassFactory with COM, so later creation of that class id in this
 * process goes through it. A cookie is kept for each class id so the registration can be revoked.
 * DummyForm shows itself when a control is added and closes when one is removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using swf = System.Windows.Forms;

namespace Melmedex.UI.Toolkit.SWF.ActiveQt
{
    internal class AxFactoryManager
    {
        const int S_OK = 0;
        const uint CLSCTX_INPROC_SERVER = 1;
        const uint REGCLS_MULTIPLEUSE = 1;

        /// <summary>
        /// Zero until LoadLibrary succeeds; after a failed load, every later Register call tries
        /// again.
        /// </summary>
        IntPtr _dllHandle;
        /// <summary>
        /// Maps each registered class id string to the cookie from CoRegisterClassObject. Keys are
        /// compared as exact strings, so the same GUID written with other case or braces counts as
        /// new.
        /// </summary>
        Dictionary<string, uint> _registeredClasses;

        [DllImport("kernel32", SetLastError = true)]
        static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("kernel32", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        /// <summary>
        /// Matches the DLL's exported DllGetClassObject, which is called through a delegate built
        /// from its address.
        /// </summary>
        private delegate int DllGetClassObject([In] ref Guid ClassId, [In] ref Guid InterfaceId, [Out, MarshalAs(UnmanagedType.Interface)] out object ppunk);

        [ComImport]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        [ComVisible(false)]
        [Guid("00000001-0000-0000-C000-000000000046")]
        internal interface IClassFactory
        {
            void CreateInstance([MarshalAs(UnmanagedType.Interface)] object pUnkOuter, ref Guid refiid, [MarshalAs(UnmanagedType.Interface)] out object ppunk);
            void LockServer(bool fLock);
        }

        [DllImport("ole32.dll")]
        private static extern int CoRegisterClassObject([MarshalAs(UnmanagedType.LPStruct)] Guid rclsid, [MarshalAs(UnmanagedType.IUnknown)] object pUnk,
            uint dwClsContext, uint flags, out uint lpdwRegister);

        [DllImport("ole32.dll")]
        private static extern int CoRevokeClassObject(uint dwRegister);

        /// <summary>
        /// Single instance behind the static RegisterClass and UnregisterAllRegisteredClassed.
        /// </summary>
        static AxFactoryManager Instance = new AxFactoryManager();

        public static bool RegisterClass(string clsid)
        {
            return Instance.Register(clsid);
        }

        public static void UnregisterAllRegisteredClassed()
        {
            Instance.UnregisterClasses();
        }

        AxFactoryManager()
        {
            _dllHandle = IntPtr.Zero;
            _registeredClasses = new Dictionary<string,uint>();
        }

        /// <summary>
        /// Revokes the registrations when the instance is finalized.
        /// </summary>
        ~AxFactoryManager()
        {
            UnregisterClasses();
        }

        /// <summary>
        /// Returns true at once for a known class id. Otherwise it loads the DLL, finds
        /// DllGetClassObject, asks it for an IClassFactory and registers that factory with COM. Any
        /// failing step returns false and records nothing, so the next call starts over.
        /// </summary>
        bool Register(string clsid)
        {
            if(_registeredClasses.ContainsKey(clsid))
            {
                return true;
            }

            string assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            const string axFactoryDllName = "MelvirenQtAxFactory.dll";

            if (_dllHandle == IntPtr.Zero)
            {
                _dllHandle = LoadLibrary(Path.Combine(assemblyDirectory, axFactoryDllName));
            }
            if (_dllHandle == IntPtr.Zero)
            {
                return false;
            }

            IntPtr funcPtr = GetProcAddress(_dllHandle, "DllGetClassObject");
            if(funcPtr == IntPtr.Zero)
            {
                return false;
            }
            DllGetClassObject getClassObject = (DllGetClassObject)Marshal.GetDelegateForFunctionPointer(
                funcPtr, typeof(DllGetClassObject));

            Guid CLSID = new Guid(clsid);
            Guid IID_IClassFactory = new Guid("00000001-0000-0000-C000-000000000046");

            object classFactory = null;
            if(getClassObject(ref CLSID, ref IID_IClassFactory, out classFactory) != S_OK)
            {
                return false;
            }

            uint cookie;
            // REGCLS_MULTIPLEUSE lets this one factory serve every creation request for the class
            // id.
            if(CoRegisterClassObject(CLSID, classFactory, CLSCTX_INPROC_SERVER, REGCLS_MULTIPLEUSE, out cookie) != S_OK)
            {
                return false;
            }

            _registeredClasses.Add(clsid, cookie);
            return true;
        }

        void UnregisterClasses()
        {
            // Each revoke runs in its own try, so one failure does not stop the rest; the cookies
            // stay in the dictionary afterwards.
            foreach (uint cookie in _registeredClasses.Values)
            {
                try
                {
                    CoRevokeClassObject(cookie);
                }
                catch
                {
                }
            }
        }
    }

    /// <summary>
    /// Invisible host form whose lifetime follows its child: it shows on add and closes on remove.
    /// </summary>
    class DummyForm : swf.Form
    {
        public DummyForm(swf.Control child)
        {
            ShowInTaskbar = false;
            FormBorderStyle = swf.FormBorderStyle.None;
            Controls.Add(child);
        }

        protected override void OnControlAdded(swf.ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Showing the form gives the added child a window handle.
            Show();
        }

        protected override void OnControlRemoved(swf.ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            // If the child is moved to another parent, Windows Forms removes it from this
            // collection, which closes this form.
            Close();
        }
    }
}
