using System.Collections.Generic;
using System.Windows;

// ReSharper disable once CheckNamespace
namespace Solvanex.UI.WindowSettings
{
    /// <summary>
    /// Attached property WindowSettingProperty.
    /// </summary>
    public static class WindowSettingProperty
    {
        #region Public Attached Properties

        // Attached DependencyProperty SaveProperty
        public static readonly DependencyProperty SaveProperty = DependencyProperty.RegisterAttached("Save",
            typeof(bool), typeof(WindowSettingProperty), new FrameworkPropertyMetadata(false, OnValueChanged));

        /// <summary>
        /// нужно сохранять положение окна
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>the result</returns>
        public static bool GetSave(DependencyObject obj)
        {
            return (bool)obj.GetValue(SaveProperty);
        }

        // Attached DependencyProperty setter SetSave
        /// <summary>
        /// устанавливает нужно ли сохранять положение окна
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public static void SetSave(DependencyObject obj, bool value)
        {
            obj.SetValue(SaveProperty, value);
        }

        /// <summary>
        /// были сохранены настройки
        /// </summary>
        /// <param name="window">The window.</param>
        /// <returns>the result</returns>
        public static bool HasWindowSettings(Window window)
        {
            // A short-lived instance, created with false unlike the tracked ones in
            // OnValueChanged, and disposed as soon as the call returns.
            using (var settingDep = new WindowSettings(window, false))
            {
                return settingDep.HasWindowSettings();
            }
        }

        /// <summary>
        /// сохраняет настройки окна
        /// </summary>
        /// <param name="window">The window.</param>
        public static void SaveWindowSettings(Window window)
        {
            using (var settingDep = new WindowSettings(window, false))
            {
                settingDep.SaveWindowSettings();
            }
        }

        /// <summary>
        /// восстанавливает настройки окна
        /// </summary>
        /// <param name="window">The window.</param>
        public static void RestoreWindowSettings(Window window)
        {
            using (var settingDep = new WindowSettings(window, false))
            {
                settingDep.RestoreWindowSettings();
            }
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Holds one WindowSettings per window with Save enabled. The entry lives from when Save
        /// turns true until the window closes or Save turns false.
        /// </summary>
        private static readonly Dictionary<Window, WindowSettings> settings =
            new Dictionary<Window, WindowSettings>();

        /// <summary>
        /// устанавливает использовать ли сохранение настроек окна
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // Non-window targets are ignored, so Save on any other element has no effect.
            var win = sender as Window;
            if (win == null)
                return;
            // Turning Save on hooks Closed and creates the tracking instance that stays in the
            // dictionary.
            if ((bool)args.NewValue)
            {
                win.Closed += Window_OnClosed;
                var setting = new WindowSettings(win);
                settings[win] = setting;
            }
            else
            {
                // Only windows tracked here are unhooked, so setting Save to false on a window
                // never enabled does nothing.
                if (settings.ContainsKey(win))
                {
                    win.Closed -= Window_OnClosed;
                    // Disposed before removal, while the dictionary still holds the instance.
                    settings[win].Dispose();
                    settings.Remove(win);
                }
            }
        }

        private static void Window_OnClosed(object sender, System.EventArgs eventArgs)
        {
            // Only windows are ever subscribed in OnValueChanged, so sender is always a Window.
            var win = (Window)sender;
            // Dropping the entry on close keeps the static dictionary from holding closed windows.
            if (settings.ContainsKey(win))
            {
                settings.Remove(win);
            }
        }
        #endregion

        #region Allow Minimized State Save Property

        // Attached DependencyProperty AllowMinimizedStateSaveProperty
        public static readonly DependencyProperty AllowMinimizedStateSaveProperty =
            DependencyProperty.RegisterAttached("AllowMinimizedStateSave",
                typeof(bool), typeof(WindowSettingProperty),
                new FrameworkPropertyMetadata(true));

        /// <summary>
        /// можно ли сохранять свернутое состояние окна
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>the result</returns>
        public static bool GetAllowMinimizedStateSave(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowMinimizedStateSaveProperty);
        }

        // Attached DependencyProperty setter SetAllowMinimizedStateSave
        /// <summary>
        /// устанавливает можно ли сохранять свернутое состояние окна
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public static void SetAllowMinimizedStateSave(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowMinimizedStateSaveProperty, value);
        }
        #endregion
    }
}
