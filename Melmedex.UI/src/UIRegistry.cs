/*
 * Persists and restores user-interface state in the application's registry store, under a root key
 * whose name carries RegistrySuffix. The save paths open or create the root key and then write
 * three things: the main-window geometry, the state of each view in the active workspace under
 * Views, and toolbar flags under Customization/ToolBars. The load paths open the same subkeys with
 * TryOpenSubKey and skip any that are missing. The load methods swallow exceptions, so a damaged
 * store leaves callers with their own values, while SaveApplicationWindowState hands its failures
 * to UIManager. Save flushes the store and retries once on a RegistryException.
 */
using System;

using Melmedex.Utilities.Registry;
using Melmedex.Utilities;
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Views;

namespace Melmedex.UI
{
    /// <summary>
    /// Application user interface state saver. Most functions in this class can fail silently.
    /// </summary>
    internal static class UIRegistry
    {
        /// <summary>
        /// Built on each call, so a change to RegistrySuffix affects the next lookup; for example,
        /// a suffix of "_Test" gives "UserInterface_Test".
        /// </summary>
        internal static string RootKeyName
        {
            get
            {
                return "UserInterface" + RegistrySuffix;
            }
        }

        /// <summary>
        /// Carries the same RegistrySuffix as RootKeyName.
        /// </summary>
        internal static string DefaultSettingKeyName
        {
            get
            {
                return "UserInterfaceDefaults" + RegistrySuffix;
            }
        }

        /// <summary>
        /// Unlike the two names above, this one takes no RegistrySuffix.
        /// </summary>
        internal static string CustomerLayoutKeyName
        {
            get
            {
                return "CustomerLayout";
            }
        }

        /// <summary>
        /// These subkey names are shared by the save and load paths; renaming one leaves state
        /// saved under the old name unread.
        /// </summary>
        internal const string ToolbarKeyName = "Toolbar";
        internal const string SettingsKeyName = "Settings";
        internal const string ViewsKeyName = "Views";
        internal const string CustomizationKeyName = "Customization";
        internal const string ToolBarsKeyName = "ToolBars";
        internal const string DoNotShowAgainKeyName = "DoNotShowAgain";

        /// <summary>
        /// Changing this redirects every later GetRootKey call to a different root key, while keys
        /// opened earlier stay on the old one.
        /// </summary>
        internal static string RegistrySuffix = string.Empty;

        // GetRootKey() - internal
        //
        internal static RegistryKey GetRootKey()
        {
            // The caller owns the returned key and must Close it.
            return Melmedex.Utilities.Registry.Registry.CreateKey(RootKeyName);
        }

        // GetKeyForView() - internal
        //
        internal static RegistryKey GetKeyForView(View view, bool createIfNotExist)
        {
            // Views is opened or created only for this lookup, and both intermediate keys are
            // closed before returning, so only the view's own key stays open for the caller to
            // close.
            RegistryKey mainKey = GetRootKey();
            RegistryKey viewsKey = mainKey.CreateSubKey(ViewsKeyName);
            RegistryKey key = viewsKey.TryOpenSubKey(view.Name);
            // Returns null when the view has no saved subkey and createIfNotExist is false.
            if (key == null && createIfNotExist)
                key = viewsKey.CreateSubKey(view.Name);
            viewsKey.Close();
            mainKey.Close();
            return key;
        }

        // SaveApplicationWindowState() - internal
        //
        internal static void SaveApplicationWindowState(WindowState windowState, Rectangle windowBounds, bool navMode, Rectangle navigatorBounds)
        {
            try
            {
                RegistryKey rootKey;
                RegistryKey windowKey;
                RegistryKey viewsKey;
                RegistryKey customizationKey;
                RegistryKey toolbarsKey;

                rootKey = GetRootKey();

                // Save main window state
                //
                windowKey = rootKey.CreateSubKey("MainWindow");
                // Version 1 tags the layout of the values below, and GetApplicationWindowState
                // skips the whole key unless it reads back 1, so a change to the value set needs a
                // matching version change on both sides.
                windowKey.SetValue("Version", 1);
                windowKey.SetValue("WindowState", (int)windowState);
                // An empty window rectangle skips all eight position values, the navigator's
                // included, so a later read gets whatever geometry was stored before.
                if (!windowBounds.IsEmpty)
                {
                    windowKey.SetValue("WindowX", windowBounds.X);
                    windowKey.SetValue("WindowY", windowBounds.Y);
                    windowKey.SetValue("WindowWidth", windowBounds.Width);
                    windowKey.SetValue("WindowHeight", windowBounds.Height);
                    windowKey.SetValue("NavigatorX", navigatorBounds.X);
                    windowKey.SetValue("NavigatorY", navigatorBounds.Y);
                    windowKey.SetValue("NavigatorWidth", navigatorBounds.Width);
                    windowKey.SetValue("NavigatorHeight", navigatorBounds.Height);
                }
                windowKey.Close();

                // Save all views' states
                //
                viewsKey = rootKey.CreateSubKey(ViewsKeyName);
                // Each view in the active workspace writes into a subkey named by View.Name, which
                // is created if needed; two views with the same name would share one key.
                foreach (View view in UIManager.Instance.GetActiveWorkspace().Views)
                {
                    RegistryKey viewKey = viewsKey.CreateSubKey(view.Name);
                    view.SaveToRegistry(viewKey);
                    viewKey.Close();
                }

                viewsKey.Close();

                customizationKey = rootKey.CreateSubKey(CustomizationKeyName);
                {
                    toolbarsKey = customizationKey.CreateSubKey(ToolBarsKeyName);

                    // Stores the Visible and UserOverriden flags for each toolbar, keyed by
                    // EntityName; GetToolBarStates reads the same two values back.
                    foreach (GuiEntity_ToolBar entity in UIManager.Instance.ToolbarManager.ToolBarEntities)
                    {
                        RegistryKey toolbarKey = toolbarsKey.CreateSubKey(entity.EntityName);
                        toolbarKey.SetValue("Visible", entity.Visible);
                        toolbarKey.SetValue("UserOverriden", entity.UserOverriden);
                        toolbarKey.Close();
                    }
                    toolbarsKey.Close();

                    customizationKey.Close();
                    rootKey.Close();
                }

            }
            catch (Exception ex)
            {
                // Any failure ends the save sequence at that point and goes to UIManager instead
                // of propagating to the caller.
                UIManager.Instance.SignalUnexpectedException(ex);
            }
        }

        // GetApplicationWindowState() - internal
        //
        internal static void GetApplicationWindowState(ref WindowState windowState, ref int windowX, ref int windowY, ref int windowWidth, ref int windowHeight, ref int navigatorX, ref int navigatorY, ref int navigatorWidth, ref int navigatorHeight)
        {
            // The values arrive by ref, so the caller's values act as defaults. They are
            // overwritten only when MainWindow exists with Version 1, and an exception partway
            // through leaves the values not yet read as the caller set them.
            RegistryKey rootKey = null;
            try
            {
                rootKey = GetRootKey();

                RegistryKey windowKey = rootKey.TryOpenSubKey("MainWindow");
                if (windowKey != null)
                {
                    // A missing or different version skips every read, so geometry saved in
                    // another layout is not read as this one.
                    if (windowKey.GetInt32Value("Version") == 1)
                    {
                        windowState = (WindowState)windowKey.GetInt32Value("WindowState");
                        windowX = windowKey.GetInt32Value("WindowX");
                        windowY = windowKey.GetInt32Value("WindowY");
                        windowWidth = windowKey.GetInt32Value("WindowWidth");
                        windowHeight = windowKey.GetInt32Value("WindowHeight");
                        navigatorX = windowKey.GetInt32Value("NavigatorX");
                        navigatorY = windowKey.GetInt32Value("NavigatorY");
                        navigatorWidth = windowKey.GetInt32Value("NavigatorWidth");
                        navigatorHeight = windowKey.GetInt32Value("NavigatorHeight");
                    }
                    windowKey.Close();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // The finally block closes the root key even when an exception was swallowed.
                if (rootKey != null)
                {
                    rootKey.Close();
                }
            }
            // Runs after the try block, so it applies whether the state came from the store or
            // from the caller; for example, a saved Minimized state comes back as Normal.
            if (windowState == WindowState.Minimized)
            {
                // Don't restore minimized state
                windowState = WindowState.Normal;
            }
        }

        // GetViewStates() - internal
        //
        internal static void GetViewStates()
        {
            RegistryKey rootKey = null;
            try
            {
                // Only views of the active workspace that have a saved subkey are initialized, and
                // the others keep their current state. Because the catch wraps the whole loop, an
                // exception from one view stops initialization of the views after it.
                rootKey = GetRootKey();

                RegistryKey viewsKey = rootKey.TryOpenSubKey(ViewsKeyName);
                if (viewsKey != null)
                {
                    foreach (View view in UIManager.Instance.GetActiveWorkspace().Views)
                    {
                        RegistryKey viewKey = viewsKey.TryOpenSubKey(view.Name);
                        if (viewKey != null)
                        {
                            // Let the view initialize itself
                            view.InitFromRegistry(viewKey);
                            viewKey.Close();
                        }
                    }
                    viewsKey.Close();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (rootKey != null)
                {
                    rootKey.Close();
                }
            }
        }

        // InitViewStateFromRegistry() - internal
        //
        internal static void InitViewStateFromRegistry(View view)
        {
            RegistryKey rootKey = null;
            try
            {
                // Single-view form of GetViewStates with the same silent handling: a missing Views
                // or view key leaves the view untouched, and exceptions are swallowed.
                rootKey = GetRootKey();

                RegistryKey viewsKey = rootKey.TryOpenSubKey(ViewsKeyName);
                if (viewsKey != null)
                {
                    RegistryKey viewKey = viewsKey.TryOpenSubKey(view.Name);
                    if (viewKey != null)
                    {
                        // Let the view initialize itself
                        view.InitFromRegistry(viewKey);
                        viewKey.Close();
                    }
                    viewsKey.Close();
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (rootKey != null)
                {
                    rootKey.Close();
                }
            }
        }

        // SaveViewStateToRegistry() - internal
        //
        internal static void SaveViewStateToRegistry(View view)
        {
            // Single-view form of the views loop in SaveApplicationWindowState, but without a
            // try/catch, so an exception from the store or from SaveToRegistry reaches the caller.
            RegistryKey rootKey = GetRootKey();
            if (rootKey != null)
            {
                RegistryKey viewsKey = rootKey.CreateSubKey(ViewsKeyName);
                if (viewsKey != null)
                {
                    RegistryKey viewKey = viewsKey.CreateSubKey(view.Name);
                    if (viewKey != null)
                    {
                        // Let the view save itself
                        view.SaveToRegistry(viewKey);
                        viewKey.Close();
                    }
                    viewsKey.Close();
                }
                rootKey.Close();
            }
        }

        internal static void GetToolBarStates()
        {
            RegistryKey rootKey = null;
            try
            {
                rootKey = GetRootKey();

                RegistryKey customizationKey = rootKey.TryOpenSubKey(CustomizationKeyName);
                // The early returns below still run the finally block, so the root key is closed
                // on these paths too.
                if (customizationKey == null)
                {
                    return;
                }

                RegistryKey toolbarsKey = customizationKey.TryOpenSubKey(ToolBarsKeyName);
                if (toolbarsKey == null)
                {
                    return;
                }

                foreach (GuiEntity_ToolBar entity in UIManager.Instance.ToolbarManager.ToolBarEntities)
                {
                    RegistryKey toolbarKey = toolbarsKey.TryOpenSubKey(entity.EntityName);
                    if (toolbarKey != null)
                    {
                        // Both flags are read as written by SaveApplicationWindowState.
                        entity.UserOverriden = toolbarKey.GetBoolValue("UserOverriden");
                        entity.Visible = toolbarKey.GetBoolValue("Visible");
                        // Enabled follows Visible, so a toolbar saved as hidden is also restored
                        // as disabled.
                        entity.Enabled = entity.Visible;

                        toolbarKey.Close();
                    }
                }

                toolbarsKey.Close();
                customizationKey.Close();
            }
            catch (Exception)
            {
            }
            finally
            {
                if (rootKey != null)
                {
                    rootKey.Close();
                }
            }
        }

        /// <summary>
        /// Any exception from the read yields defaultValue; for example, a null key with
        /// defaultValue 100 returns 100, because the NullReferenceException is caught.
        /// </summary>
        internal static int GetRegistryIntValueSilently(RegistryKey key, string name, int defaultValue)
        {
            try
            {
                return key.GetInt32Value(name);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Same pattern, but the fallback is null instead of a default chosen by the caller.
        /// </summary>
        internal static string GetRegistryStringValueSilently(RegistryKey key, string name)
        {
            try
            {
                return key.GetStringValue(name);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Same fallback rule for booleans.
        /// </summary>
        internal static bool GetRegistryBooleanValueSilently(RegistryKey key, string name, bool defaultValue)
        {
            try
            {
                return key.GetBoolValue(name);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Same fallback rule for doubles.
        /// </summary>
        internal static double GetRegistryDoubleValueSilently(RegistryKey key, string name, double defaultValue)
        {
            try
            {
                return key.GetDoubleValue(name);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Flushes the store. A RegistryException gets exactly one retry, and a second one is
        /// dropped without reaching the caller, while exceptions of other types propagate.
        /// </summary>
        internal static void Save()
        {
            try
            {
                Melmedex.Utilities.Registry.Registry.Save();
            }
            catch (Melmedex.Utilities.Registry.RegistryException)
            {
                // Fail once, try again
                try
                {
                    Melmedex.Utilities.Registry.Registry.Save();
                }
                catch (Melmedex.Utilities.Registry.RegistryException)
                {
                    return;
                }
            }
        } // save()
    }
}
