/*
 * Wraps a native Qt timer and forwards each tick to a callback object. The constructor creates the
 * native timer, registers the tick delegate and sets an interval of 100 before initializing the
 * disposable base. Enabled starts or stops the native timer and records the state in _enabled,
 * which Start and Stop do not change.
 */
using System;

namespace Melmedex.UI.Toolkit.QT
{
	public class Timer : DisposableObject, Interfaces.ITimer
	{
		public Timer()
		{
			_pTimer = QTC.Timer.new_melviren_qt_Timer(_deletedDel);
			_onTickDel = new QTC.Timer.melviren_qt_Timer_onTick(this.OnTick);
			QTC.Timer.melviren_qt_Timer_setTickEventCallback(_pTimer, _onTickDel);
			QTC.Timer.melviren_qt_Timer_setInterval(_pTimer , 100);
			this.InitializeDisposableObject();
		}

		/// <summary>
		/// On the finalizer path the native timer is deleted without clearing managed fields.
		/// </summary>
		~Timer()
		{
			Dispose(false);
		}

		public void Start()
		{
			CheckDisposed();
			QTC.Timer.melviren_qt_Timer_start(_pTimer);
		}

		public void Stop()
		{
			CheckDisposed();
			QTC.Timer.melviren_qt_Timer_stop(_pTimer);
		}

		public int Interval
		{
			get 
			{
				CheckDisposed();
				return QTC.Timer.melviren_qt_Timer_getInterval(_pTimer); 
			}
			set 
			{
				CheckDisposed();
				QTC.Timer.melviren_qt_Timer_setInterval(_pTimer, value);
			}
		}

		public bool Enabled
		{
			get 
			{
				CheckDisposed();
				return _enabled; 
			}
			set 
			{
				CheckDisposed();
				if (value)
				{
					QTC.Timer.melviren_qt_Timer_start(_pTimer);
					_enabled = true;
				}
				else
				{
					QTC.Timer.melviren_qt_Timer_stop(_pTimer);
					_enabled = false;
				}
			}
		}

		public System.Object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		public void SetCallbackObject(Interfaces.ITimerCallback obj)
		{
			_callback = obj;
		}

		public IntPtr InternalControl
		{
			get
			{
				this.CheckDisposed(); return _pTimer;
			}
		}

		/// <summary>
		/// Native code calls this on each tick; without a callback nothing happens.
		/// </summary>
		protected virtual void OnTick()
		{
			if(_callback != null)
			{
				CheckDisposed();
				EventArgs e = new EventArgs();
				_callback.OnTick(e);
			}
		}

		#region Private methods

		protected override System.IntPtr InternalQtDisposableObject
		{
			get { return _pTimer; }
		}

		protected override void Dispose(bool explicitCall)
		{
			if (this.IsDisposed)
				return;

			if (explicitCall)
			{
				_callback = null;
				_onTickDel = null;
			}

			QTC.Timer.delete_melviren_qt_Timer(_pTimer);

			base.Dispose(explicitCall);
		}

		protected override void MarkDisposed()
		{
			_pTimer = IntPtr.Zero;
		}

		#endregion

		#region Private data
		IntPtr _pTimer;
		System.Object _tag;
		Interfaces.ITimerCallback _callback;
		/// <summary>
		/// The delegate is held in a field so it stays reachable while native code keeps it as the
		/// tick callback.
		/// </summary>
		QTC.Timer.melviren_qt_Timer_onTick _onTickDel;
		bool _enabled = false;
		#endregion
	}

}
