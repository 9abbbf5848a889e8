/*
 * Connects a COM 3D input device to UI controls. Connect creates the device and info COM objects,
 * registers this object with the sensor and keyboard event connection points, then connects the
 * device. The device calls back SensorInput, KeyDown and KeyUp, which pass a motion snapshot or a
 * button code to whichever motion and button controls are set at that moment. Disconnect
 * disconnects the device, unregisters the event subscriptions and clears both controls, and the
 * finalizer also unregisters any cookie still held. Nothing is subscribed until Connect has run,
 * since the device stays null until then.
 */
using Melmedex.UI.Toolkit.Interfaces;
using System;
using System.Runtime.InteropServices.ComTypes;
using TDxInput;

namespace Melmedex.UI.Toolkit.Connexion
{
    public class Melviren3DConnexion : IMelviren3DConnexion, TDxInput._ISensorEvents, TDxInput._IKeyboardEvents
    {
        private ISupport3DMotion _activeMotionControl;
        private ISupport3DButtons _activeButtonControl;
        private Device _dev;
        private TDxInfoClass _info;
        private IConnectionPoint _sensorEventICP;
        private IConnectionPoint _keyEventICP;
        private IConnectionPointContainer _sensorEventICPC;
        private IConnectionPointContainer _keyEventICPC;

        /// <summary>
        /// Cookies returned by Advise; -1 means no subscription is held, and Uninitialize and the
        /// finalizer check this before calling Unadvise.
        /// </summary>
        private int _sensorCookie = -1;
        private int _keyCookie = -1;
        /// <summary>
        /// Set once the connection point containers have been fetched from the device, so later
        /// Initialize calls reuse them.
        /// </summary>
        private bool _inited;

        #region 3D Device driver interface functions: Initialize / Uninitialize

        public Melviren3DConnexion()
        {
        }

        /// <summary>
        /// Unadvise errors are written to the console and swallowed, so an exception cannot escape
        /// the finalizer.
        /// </summary>
        ~Melviren3DConnexion()
        {
            if (_sensorCookie != -1)
            {
                try
                {
                    _sensorEventICP.Unadvise(_sensorCookie);
                }
                catch
                {
                    System.Console.WriteLine(@"Error in MelvirenTDxComWrapper Deconstructor");
                }
            }

            if (_keyCookie != -1)
            {
                try
                {
                    _keyEventICP.Unadvise(_keyCookie);
                }
                catch
                {
                    System.Console.WriteLine(@"Error in MelvirenTDxComWrapper Deconstructor");
                }
            }
        }

        /// <summary>
        /// If Connect has not created the info object yet, it is created here on first read; any
        /// exception while creating it or reading the revision returns an empty string instead.
        /// </summary>
        public string TDxSoftwareVersion
        {
            get
            {
                if (_info == null)
                {
                    try
                    {
                        _info = new TDxInfoClass();
                    }
                    catch (Exception)
                    {
                        return string.Empty;
                    }
                }

                try
                {
                    return _info.RevisionNumber();
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Returns false without touching COM on Mono or Unix, when Initialize fails or throws, or
        /// when no device exists; the controls are stored before the device connects, so the event
        /// handlers already have targets once it is connected.
        /// </summary>
        public bool Connect(ISupport3DMotion motionControl, ISupport3DButtons buttonControl)
        {
            if (Utilities.ApplicationConfiguration.DefaultConfiguration.IsRuntimeMono)
            {
                return false;
            }

            if (Utilities.ApplicationConfiguration.DefaultConfiguration.IsUnix)
            {
                return false;
            }

            try
            {
                if (!Initialize())
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            if (_dev == null)
            {
                return false;
            }

            _activeButtonControl = buttonControl;
            _activeMotionControl = motionControl;

            try
            {
                _dev.Connect();
                // The result is the device's own connection state after Connect; if Connect
                // throws, the controls stay stored but false is returned.
                return _dev.IsConnected;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// If _dev.Disconnect throws, Uninitialize is skipped, but both controls are still cleared;
        /// the device object itself is kept for a later Connect.
        /// </summary>
        public void Disconnect()
        {
            if (_dev == null)
            {
                return;
            }

            try
            {
                _dev.Disconnect();
                Uninitialize();
            }
            catch
            {
            }

            _activeMotionControl = null;
            _activeButtonControl = null;
        }

        private bool Initialize()
        {
            //
            // Do not Uninitialize the device driver for every invocation,
            // otherwise you'll  encounter lots of receiving events
            //

            if (_dev == null)
            {
                try
                {
                    _dev = new DeviceClass();
                    _info = new TDxInfoClass();
                }
                catch
                {
                    return false;
                }
            }

            // Containers are fetched only on the first call, because the device object survives
            // Disconnect and is reused by the next Connect.
            if (!_inited)
            {
                _sensorEventICPC = (IConnectionPointContainer) _dev.Sensor;
                _keyEventICPC = (IConnectionPointContainer) _dev.Keyboard;
            }

            // Connection points are found by the GUIDs of the two event interfaces this class
            // implements, and the cookies Advise returns are what Uninitialize later passes to
            // Unadvise.
            var tmpGuid = typeof (_ISensorEvents).GUID;
            _sensorEventICPC.FindConnectionPoint(ref tmpGuid, out _sensorEventICP);
            tmpGuid = typeof (_IKeyboardEvents).GUID;
            _keyEventICPC.FindConnectionPoint(ref tmpGuid, out _keyEventICP);

            _inited = true;

            _sensorEventICP.Advise(this, out _sensorCookie);
            _keyEventICP.Advise(this, out _keyCookie);

            return true;
        }

        private void Uninitialize()
        {
            if (_dev == null)
            {
                return;
            }

            // Checked first because Disconnect may already have disconnected the device before
            // calling this method.
            if (_dev.IsConnected)
            {
                _dev.Disconnect();
            }

            if (_sensorCookie != -1)
            {
                try
                {
                    _sensorEventICP.Unadvise(_sensorCookie);
                }
                catch
                {
                }
            }

            if (_keyCookie != -1)
            {
                try
                {
                    _keyEventICP.Unadvise(_keyCookie);
                }
                catch
                {
                }
            }

            // Both cookies are reset even when Unadvise threw, so a failed unsubscribe is not
            // attempted again.
            _sensorCookie = -1;
            _keyCookie = -1;
        }

        #endregion

        #region 3D device driver interface functions: OnConnect /OnDisconnect/Callback event functions

        /// <summary>
        /// The event handlers read these fields on every event, so assigning a new control
        /// redirects input from the next event on, and null stops forwarding.
        /// </summary>
        public ISupport3DMotion Active3DMotionControl
        {
            get { return _activeMotionControl; }
            set { _activeMotionControl = value; }
        }

        public ISupport3DButtons Active3DButtonsControl
        {
            get { return _activeButtonControl; }
            set { _activeButtonControl = value; }
        }

        public bool IsConnected
        {
            get
            {
                if (_dev == null)
                {
                    return false;
                }

                try
                {
                    return _dev.IsConnected;
                }catch{}

                return false;
            }
        }

        /// <summary>
        /// Called by the device for each sensor update; does nothing while no motion control is
        /// set.
        /// </summary>
        public void SensorInput()
        {
            if (_activeMotionControl != null)
            {
                _activeMotionControl.OnMotion(Create3DMotioArgs());
            }
        }

        /// <summary>
        /// The device key code is passed to the button control unchanged.
        /// </summary>
        public void KeyDown(int keyCode)
        {
            if (_activeButtonControl != null)
            {
                _activeButtonControl.On3DButtonPress(keyCode);
            }
        }

        public void KeyUp(int keyCode)
        {
            if (_activeButtonControl != null)
            {
                _activeButtonControl.On3DButtonRelease(keyCode);
            }
        }

        /// <summary>
        /// Reads translation and rotation from the sensor when the event arrives and passes, in
        /// order, the three translation components, the three rotation axis components, the sensor
        /// period and the rotation angle.
        /// </summary>
        private Melviren3DMotionArgs Create3DMotioArgs()
        {
            Vector3D trans = _dev.Sensor.Translation;
            AngleAxis rot = _dev.Sensor.Rotation;

            return new Melviren3DMotionArgs(trans.X, trans.Y, trans.Z, rot.X, rot.Y, rot.Z, _dev.Sensor.Period, rot.Angle);
        }

        #endregion
    }
}
