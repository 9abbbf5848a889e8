/*
 * Hosts a web browser control whose page is driven by an HtmlViewModel. Without such a model the
 * view shows a default page from the Pages folder. With one, a refresh carrying an UPDATE event
 * reads the page contents and hands them to the page. Under ByPropertyData they are serialized to
 * JSON in a named property; otherwise a subclass notification hook receives them. The view
 * navigates whenever the model's Uri differs from the last one visited. Property changes and
 * invoke requests from the page return to the model's OnPropertyModified or OnActionTriggered
 * inside InvokeOperation. The view can also be embedded into another view's control, following
 * that control's size.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Web.Script.Serialization;

using Melmedex.Utilities.Sdk;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.WebBrowser;
using DataObject = Melmedex.UI.Toolkit.WebBrowser.DataObject;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Base class for all WebView enabled view
    /// </summary>
    [Published(Level = SupportLevel.External)]
    public class HtmlView : View, IEmbeddedView
    {
        #region Constants
        /// <summary>
        /// Flags may be combined: ByPropertyData selects JSON serialization of page contents into a
        /// property, while ByJSON enables JSON parsing in DeserializeData.
        /// </summary>
        [Flags()]
        public enum DataNotificationTypeEnum
        {
            ByJSON = 1, // update via script property
            ByPropertyData = 2, // update via serialized page data - json with ms-object (e.g. messages that have custom data with message)
        };

        public enum NavigationActionEnum
        {
            GoBack,
            GoForward,
            GoHome,
            GoToUrl
        }
        #endregion

        #region Public data
        /// <summary>
        /// Set by the static constructor to a Pages folder beside the executing assembly;
        /// DefaultBlankPage is built from it.
        /// </summary>
        protected internal static string FrameworkHtmlResourceLocation = string.Empty;

        static HtmlView()
        {
            FrameworkHtmlResourceLocation = Path.Combine(new FileInfo(Assembly.GetExecutingAssembly().Location).Directory.ToString(), "Pages");
        }
        #endregion

        #region Private data
        /// <summary>
        /// Compared with the model's Uri in UpdateHtml to choose between navigating again and
        /// updating properties in place.
        /// </summary>
        protected string _lastVisitedUrl = string.Empty;
        #endregion

        #region Protected data
        protected WebBrowser _wb;
        protected DataObject _dataObj;
        /// <summary>
        /// Property names that PropertyValueChanged routes to OnActionTriggered instead of
        /// OnPropertyModified; it may be null, which that method checks.
        /// </summary>
        protected List<string> _actions;
        /// <summary>
        /// Holds the serialized contents under ByPropertyData, or an empty placeholder otherwise;
        /// while it is null the next update navigates.
        /// </summary>
        protected Toolkit.WebBrowser.Property _propJson = null;

        protected JavaScriptSerializer _jsonSerializer;
        protected View _hostView;
        #endregion

        #region Constructor(s)
        public HtmlView(string name)
            : base(name)
        {
            _wb = new WebBrowser();
            _wb.MouseUp += new MouseEventDelegate(_wb_MouseUp);
            Control = _wb;
        }

        /// <summary>
        /// The mouse side buttons map to back (XButton1) and forward (XButton2) with an argument of
        /// 1, only when the model is an HtmlViewModel.
        /// </summary>
        void _wb_MouseUp(object sender, MouseEventArgs args)
        {
            if (Model is HtmlViewModel)
            {
                if (args.Button == MouseButton.XButton1)
                    (Model as HtmlViewModel).OnNavigation(NavigationActionEnum.GoBack, 1);
                if (args.Button == MouseButton.XButton2)
                    (Model as HtmlViewModel).OnNavigation(NavigationActionEnum.GoForward, 1);
            }
        }

        #endregion

        #region Public Properties
        public WebBrowser WebBrowser
        {
            get { return _wb; }
        }

        /// <summary>
        /// Confgiures this embedded view to be hosted 
        /// </summary>
        public View Host
        {
            get { return _hostView; }
            // Setting the same host does nothing. Otherwise the old host is detached, and a new
            // host other than this view, with both controls present, gets this control sized to
            // match, added to its controls and tracked through its SizeChanged event.
            set
            {
                if (_hostView == value)
                    return;

                if (_hostView != null)
                    DetachFromHost(_hostView);

                _hostView = value;
                if (_hostView != null && _hostView != this &&
                    Control != null && _hostView.Control != null)
                {
                    Control.Size = _hostView.Control.Size;   // synch size up front
                    Control.BackColor = Utilities.Palette.Transparent;

                    AttachToHost();
                    _hostView.Control.SizeChanged += new SizeChangedEventDelegate(Control_SizeChanged);
                }
            }
        }

        private void DetachFromHost(View hostView)
        {
            if (Control != null && hostView.Control != null)
            {
                // A freshly created delegate removes the earlier handler because delegates compare
                // equal by target and method.
                hostView.Control.SizeChanged -= new SizeChangedEventDelegate(Control_SizeChanged);
                hostView.Control.Controls.Remove(Control);
            }
        }

        private void Control_SizeChanged(object sender, SizeChangedEventArgs args)
        {
            if (Control != null)
                Control.Size = ((Melmedex.UI.Toolkit.Control)sender).Size;
        }

        /// <summary>
        /// Adds this control into the host's control collection and switches on the browser's event
        /// tracker; does nothing without a host control.
        /// </summary>
        protected virtual void AttachToHost()
        {
            if (_hostView == null || _hostView.Control == null)
                return;

            if (Control != null)
            {
                Control.BackColor = Utilities.Palette.Transparent;
                _hostView.Control.Controls.Add(Control);
                if (_wb != null)
                    _wb.UseMelvirenEventTracker = true;
            }
        }

        /// <summary>
        /// Unsubscribes from the browser's mouse events and the data object's invoke requests.
        /// </summary>
        protected internal override void AboutToShutDown()
        {
            if (_wb != null)
                _wb.MouseUp -= new MouseEventDelegate(_wb_MouseUp);

            if (_dataObj != null)
                _dataObj.InvokeRequested -= new DataObjectInvokeEventDelegate(OnInvokeRequested);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Without an HtmlViewModel it shows the default page. Otherwise the data object is
        /// ensured, and RefreshForUpdate runs at most once, however many UPDATE events were queued,
        /// before the base refresh and the default selection.
        /// </summary>
        public override void Refresh()
        {
            EventsForRefreshSession = ExtractCurrentEvents(true);

            if (!(Model is HtmlViewModel))
            {
                Go(DefaultBlankPage);
                HandleSelectionAfterRefresh();
                return;
            }

            CheckDataObject();

            foreach (ViewModelEvent ev in EventsForRefreshSession)
            {
                if (ev.Name == ViewModelEvent.UPDATE)
                {
                    RefreshForUpdate();
                    break;
                }
            }
            base.Refresh();
            HandleSelectionAfterRefresh();
        }
        #endregion

        #region Protected Methods
        protected string DefaultBlankPage
        {
            get
            {
                return Path.Combine(FrameworkHtmlResourceLocation, "default.htm");
            }
        }

        /// <summary>
        /// Creates the data object once and subscribes to it once, but renames it on every call
        /// from the current model, falling back to "_dataObject" for other models.
        /// </summary>
        protected void CheckDataObject()
        {
            if (_dataObj == null)
            {
                _dataObj = new DataObject("_dataObject");
                _dataObj.InvokeRequested += new DataObjectInvokeEventDelegate(OnInvokeRequested);

            }
            if (Model is HtmlViewModel)
            {
                _dataObj.Name = (Model as HtmlViewModel).DataObjectName;
            }
            else
            {
                _dataObj.Name = "_dataObject";
            }
        }

        /// <summary>
        /// Page contents are fetched once and the same object is both pushed to the page and handed
        /// back to the model after the update.
        /// </summary>
        protected void RefreshForUpdate()
        {
            HtmlViewModel htmlViewModel = Model as HtmlViewModel;
            if (htmlViewModel == null)
                return;

            object content = htmlViewModel.GetPageContents();

            UpdateHtml(content);

            htmlViewModel.AfterPageUpdated(content);
        }

        /// <summary>
        /// On the first update or after a Uri change it sets up the JSON property or notification,
        /// attaches the model's properties and navigates. Otherwise existing properties are updated
        /// in place, model properties not yet present are added, and the JSON property or
        /// notification is refreshed without navigating.
        /// </summary>
        protected virtual void UpdateHtml(object content)
        {
            HtmlViewModel htmlViewModel = Model as HtmlViewModel;

            Exception error;
            string json = string.Empty;
            if ((htmlViewModel.DataNotificationOption & DataNotificationTypeEnum.ByPropertyData) == DataNotificationTypeEnum.ByPropertyData)
            {
                json = SerializeData(content, out error);
                // A serialization error's message replaces the JSON, so the page receives that
                // text instead.
                if (error != null)
                    json = error.Message;
            }

            if (_propJson == null || htmlViewModel.Uri != _lastVisitedUrl)
            {
                if ((htmlViewModel.DataNotificationOption & DataNotificationTypeEnum.ByPropertyData) == DataNotificationTypeEnum.ByPropertyData)
                    _propJson = CreateProperty(htmlViewModel.DataPropertyName, null, json);
                else
                {
                    if (!string.IsNullOrEmpty(htmlViewModel.JSONNotificationName))
                        NotifyBrowserWithUserObject(htmlViewModel.JSONNotificationName, content);
                    _propJson = new Toolkit.WebBrowser.Property();
                }

                foreach (Toolkit.WebBrowser.Property p in htmlViewModel.GetProperties())
                {
                    p.ValueChanged += new EventDelegate(PropertyValueChanged);
                    _dataObj.Properties.Add(p);
                }
                Go(htmlViewModel.Uri);
            }
            else
            {
                foreach (Toolkit.WebBrowser.Property p in htmlViewModel.GetProperties())
                {
                    Toolkit.WebBrowser.Property currProp = FindProperty(p.Id);
                    if (currProp == null)
                    {
                        p.ValueChanged += new EventDelegate(PropertyValueChanged);
                        _dataObj.Properties.Add(p);
                    }
                    else
                    {
                        // The handler is removed while the value is set so the view's own update
                        // does not fire PropertyValueChanged back into the model.
                        currProp.ValueChanged -= new EventDelegate(PropertyValueChanged);
                        currProp.Value = p.Value;
                        currProp.ValueChanged += new EventDelegate(PropertyValueChanged);
                    }
                }

                if ((htmlViewModel.DataNotificationOption & DataNotificationTypeEnum.ByPropertyData) == DataNotificationTypeEnum.ByPropertyData)
                {
                    _propJson.ValueChanged -= new EventDelegate(PropertyValueChanged);
                    _propJson.Value = json;
                    _propJson.ValueChanged += new EventDelegate(PropertyValueChanged);
                }
                else
                {
                    if (!string.IsNullOrEmpty(htmlViewModel.JSONNotificationName))
                        NotifyBrowserWithUserObject(htmlViewModel.JSONNotificationName, content);
                }
            }
        }

        /// <summary>
        /// Empty hook; subclasses deliver page contents when the model names a JSON notification
        /// and ByPropertyData is off.
        /// </summary>
        protected virtual void NotifyBrowserWithUserObject(string key, object pageData)
        {
        }

        /// <summary>
        /// Applies the model's default selection inside a selection change transaction; an empty
        /// selection clears the current one, and the early return still disposes the transaction.
        /// </summary>
        protected virtual void HandleSelectionAfterRefresh()
        {
            HtmlViewModel htmlViewModel = Model as HtmlViewModel;
            if (htmlViewModel == null)
                return;

            List<object> selection = new List<object>(htmlViewModel.GetDefaultSelection());

            using (SelectionChangeTransaction)
            {
                if (selection.Count == 0)
                {
                    ClearSelection();
                    return;
                }
                this.SetSelection(selection);
            }
        }

        /// <summary>
        /// The data object is registered with the browser before navigation, and only when it holds
        /// properties; the Uri constructor needs an absolute address such as the default page's
        /// full path.
        /// </summary>
        protected void Go(string uri)
        {
            if (_dataObj != null && _dataObj.Properties.Count > 0)
            {
                _wb.DataObjects.Add(_dataObj);
            }
            _wb.Navigate(new Uri(uri));
            _lastVisitedUrl = uri;
        }

        protected virtual JavaScriptSerializer Serializer
        {
            get
            {
                if (_jsonSerializer == null)
                    _jsonSerializer = new JavaScriptSerializer();
                return _jsonSerializer;
            }
        }

        /// <summary>
        /// Returns null without an HtmlViewModel. Under ByPropertyData: JSON, or an empty string
        /// for null data, or on failure an empty string with the exception in error. Otherwise: the
        /// data's ToString, or empty for null.
        /// </summary>
        protected internal virtual string SerializeData(object data, out Exception error)
        {
            error = null;
            HtmlViewModel htmlViewModel = Model as HtmlViewModel;
            if (htmlViewModel == null)
                return null;

            if ((htmlViewModel.DataNotificationOption & DataNotificationTypeEnum.ByPropertyData) == DataNotificationTypeEnum.ByPropertyData)
            {
                try
                {
                    return (data == null ? string.Empty : Serializer.Serialize(data));
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }
            else if (data != null)
                return data.ToString();

            return string.Empty;

        }

        /// <summary>
        /// Under ByJSON the string is parsed as JSON; when parsing fails, or without ByJSON, the
        /// raw string is returned unchanged.
        /// </summary>
        protected internal virtual object DeserializeData(string data)
        {
            HtmlViewModel htmlViewModel = Model as HtmlViewModel;
            if (htmlViewModel == null)
                return null;

            if ((htmlViewModel.DataNotificationOption & DataNotificationTypeEnum.ByJSON) == DataNotificationTypeEnum.ByJSON)
            {
                try
                {
                    return Serializer.DeserializeObject(data);
                }
                catch
                {
                }
            }
            return data;
        }

        /// <summary>
        /// Any exception while creating the property is swallowed and null returned; a created
        /// property is added to the data object, which is made first if needed.
        /// </summary>
        protected Toolkit.WebBrowser.Property CreateProperty(string name, object tag, object value)
        {
            try
            {
                Toolkit.WebBrowser.Property prop = ViewHelper.CreateProperty(name, tag, value, true, new EventDelegate(PropertyValueChanged));
                if (prop != null)
                {
                    CheckDataObject();
                    _dataObj.Properties.Add(prop);
                    return prop;
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Linear search of the data object's properties by Id, returning the first match or null.
        /// </summary>
        protected Toolkit.WebBrowser.Property FindProperty(string Id)
        {
            CheckDataObject();
            Toolkit.WebBrowser.Property prop = null;
            for (int i = 0; i < _dataObj.Properties.Count; ++i)
            {
                if (_dataObj.Properties[i].Id == Id)
                {
                    prop = _dataObj.Properties[i];
                    break;
                }
            }

            return prop;
        }

        protected void CreateActionProperty(string name)
        {
            try
            {
                Toolkit.WebBrowser.Property prop = ViewHelper.CreateActionProperty(name, new EventDelegate(PropertyValueChanged));
                if (prop != null)
                {
                    CheckDataObject();
                    _dataObj.Properties.Add(prop);
                    _actions.Add(name);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The method name carries a JSON object; when it has a "Command" key, that value names the
        /// action and the whole dictionary is passed as its arguments. Example:
        /// {"Command":"open","id":3} calls OnActionTriggered("open", dict). JSON that is not an
        /// object does nothing.
        /// </summary>
        protected virtual void OnInvokeRequested(object sender, DataObjectInvokeEventArgs args)
        {
            Dictionary<string, object> dict = Serializer.DeserializeObject(args.MethodName) as Dictionary<string, object>;
            if (dict != null)
            {
                if (dict.ContainsKey("Command"))
                {
                    OnActionTriggered(dict["Command"] as string, dict);
                }
            }
        }

        /// <summary>
        /// Names listed in _actions trigger an action with null arguments; every other property
        /// change goes to OnPropertyModified.
        /// </summary>
        public virtual void PropertyValueChanged(object sender, Toolkit.EventArgs args)
        {
            if (!(Model is HtmlViewModel))
                return;

            string name = (sender as Toolkit.WebBrowser.Property).Name;
            if (_actions != null && _actions.Contains(name))
            {
                OnActionTriggered(name, null);
            }
            else
            {
                OnPropertyModified(sender as Toolkit.WebBrowser.Property, args);
            }
        }

        /// <summary>
        /// The model call runs inside InvokeOperation under the given label.
        /// </summary>
        protected virtual void OnPropertyModified(Toolkit.WebBrowser.Property sender, Toolkit.EventArgs args)
        {
            HtmlViewModel htmlModel = Model as HtmlViewModel;
            if (htmlModel == null)
                return;

            InvokeOperation("WebProperty edit",
                delegate
                {
                    htmlModel.OnPropertyModified(sender, args);
                }
            );
        }

        protected virtual void OnActionTriggered(string action, Dictionary<string, object> args)
        {
            HtmlViewModel htmlModel = Model as HtmlViewModel;
            if (htmlModel == null)
                return;

            InvokeOperation("WebAction triggerred",
                delegate
                {
                    htmlModel.OnActionTriggered(action, args);
                }
            );
        }
        #endregion
    }

    /// <summary>
    /// Base class for all WebView enabled view model.
    /// </summary>
    [Published(Level = SupportLevel.External)]
    public class HtmlViewModel : ViewModel
    {
        protected string _uri = string.Empty;

        public HtmlViewModel()
        { }

        public virtual object GetPageContents()
        {
            return null;
        }

        public virtual void AfterPageUpdated(object pageData)
        {
        }

        public virtual IEnumerable<object> GetDefaultSelection()
        {
            yield break;
        }


        #region Protected/Internal Members

        /// <summary>
        /// Becomes the data object's name in CheckDataObject, so the page reaches the properties
        /// under this name.
        /// </summary>
        public virtual string DataObjectName
        {
            get { return "Controller"; }
        }

        /// <summary>
        /// Name of the property that UpdateHtml creates to hold serialized contents under
        /// ByPropertyData.
        /// </summary>
        public virtual string DataPropertyName // for page to retrieve data
        {
            get { return "jsonDataObject"; }
        }

        /// <summary>
        /// An empty name skips NotifyBrowserWithUserObject in UpdateHtml.
        /// </summary>
        public virtual string JSONNotificationName
        {
            get
            {
                return string.Empty;
            }
        }

        public virtual string Uri
        {
            get { return _uri; }
            // Notifies UPDATE only on an actual change; the view's refresh then runs
            // RefreshForUpdate, which navigates because the new Uri differs from the last one
            // visited.
            set
            {
                if (_uri != value)
                {
                    _uri = value;
                    NotifyObservers(ViewModelEvent.UPDATE);
                }
            }
        }

        /// <summary>
        /// The default, ByJSON alone, leaves UpdateHtml on the notification path and makes
        /// DeserializeData parse JSON.
        /// </summary>
        public virtual HtmlView.DataNotificationTypeEnum DataNotificationOption
        {
            get { return HtmlView.DataNotificationTypeEnum.ByJSON; }
        }

        #endregion

        #region Protect/Internal Methods
        protected internal virtual IEnumerable<Toolkit.WebBrowser.Property> GetProperties()
        {
            return new Toolkit.WebBrowser.Property[] { };
        }

        protected internal virtual IEnumerable<string> GetActions()
        {
            return new string[] { };
        }

        protected internal virtual void OnPropertyModified(Toolkit.WebBrowser.Property sender, Toolkit.EventArgs args)
        {
        }

        protected internal virtual void OnActionTriggered(string action, Dictionary<string, object> args)
        {
        }

        #endregion

        #region IEmbeddable Members

        /// <summary>
        /// Called by the view for mouse back and forward buttons; the default accepts and does
        /// nothing.
        /// </summary>
        public virtual bool OnNavigation(HtmlView.NavigationActionEnum navigation, object args)
        {
            return true;
        }

        #endregion

    }
}
