/*
 * Shows a desktop notification with a title and message, choosing the mechanism from the
 * operating-system version passed in. SendNotification sends Windows 8 and later to a toast, which
 * is built with the toolkit's ToastContent and shown by the WinRT notifier. It sends Windows 7 to
 * a Windows Forms tray balloon, and any other version gets nothing. The balloon needs a tray icon,
 * so it uses a generated transparent icon that is built once and cached in a static field. A task
 * started without awaiting removes the tray icon again after a delay.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Media.Imaging;

using Microsoft.Toolkit.Uwp.Notifications;

using Utilities.OperatingSystem;
using Windows.UI.Notifications;

namespace RalvaRel.Utilities.Notification
{
    public static class NotificationHelper
    {
        /// <summary>
        /// Cache for the generated icon: null until m_NotificationIcon is first read, then reused
        /// by every later balloon.
        /// </summary>
        private static System.Drawing.Icon m_EmptyIcon;
        private static System.Drawing.Icon m_NotificationIcon
        {
            get
            {
                if (m_EmptyIcon == null)
                {
                    // Builds a 2x2, 96 DPI, one-bit indexed image whose palette holds Transparent
                    // as its only colour.
                    var bitmapSource = BitmapSource.Create(2, 2, 96, 96, System.Windows.Media.PixelFormats.Indexed1, new BitmapPalette(new List<System.Windows.Media.Color> { System.Windows.Media.Colors.Transparent }), new Byte[] { 00, 00, 00, 00 }, 1);
                    var memoryStream = new MemoryStream();
                    var bitmapEncoder = new PngBitmapEncoder();
                    bitmapEncoder.Frames.Add(BitmapFrame.Create(bitmapSource));
                    // The WPF image is encoded to PNG in memory because System.Drawing.Bitmap, the
                    // type NotifyIcon's icon is made from, can read that stream.
                    bitmapEncoder.Save(memoryStream);
                    // Rewind to position 0 so the Bitmap constructor reads the PNG from its first
                    // byte rather than from the end just written.
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    var bitmap = new System.Drawing.Bitmap(memoryStream);
                    // GetHicon creates a native icon handle from the bitmap, and Icon.FromHandle
                    // wraps that handle as the icon that gets cached.
                    m_EmptyIcon = System.Drawing.Icon.FromHandle(bitmap.GetHicon());
                }
                return m_EmptyIcon;
            }
        }

        public static void SendNotification(OSVersion osVersion, string applicationName, string title, string message, Uri appLogoSource)
        {
            // Relies on the ordering of OSVersion values: anything at or above the Windows 8 value
            // gets a toast, only the exact Windows 7 value gets a balloon, and lower values fall
            // through silently.
            if (osVersion >= OSVersion.WIN8_WIN2012SERVER)
            {
                SendToastNotification(applicationName, title, message, appLogoSource);
            }
            else if (osVersion == OSVersion.WIN7_WIN2008SERVER_R2)
            {
                ShowBalloon(applicationName, title, message);
            }
        }

        private static void SendToastNotification(string applicationName, string title, string message, Uri appLogoSource)
        {
            // Two text lines, title first and message second, plus a replaced app logo.
            // AbsoluteUri throws if appLogoSource is relative, and a null appLogoSource fails here
            // too.
            var toastContent = new ToastContent
            {
                Visual = new ToastVisual
                {
                    BindingGeneric = new ToastBindingGeneric
                    {
                        Children =
                            {
                                new AdaptiveText
                                {
                                    Text = title,
                                },
                                new AdaptiveText
                                {
                                    Text = message,
                                }
                            },
                        AppLogoOverride = new ToastGenericAppLogo
                        {
                            Source = appLogoSource.AbsoluteUri
                        }
                    }
                }
            };

            // The toolkit content is serialized to an XML string and reloaded into a WinRT
            // XmlDocument, because ToastNotification is constructed from that DOM type.
            var content = new Windows.Data.Xml.Dom.XmlDocument();
            content.LoadXml(toastContent.GetContent());
            var toastNotification = new ToastNotification(content);
            // The notifier is created for applicationName, so the toast is attributed to that
            // application identifier.
            ToastNotificationManager.CreateToastNotifier(applicationName).Show(toastNotification);
        }

        private static void ShowBalloon(string applicationName, string title, string message)
        {
            var notifyIcon = new NotifyIcon();
            // The balloon belongs to the tray icon, so the icon must be visible before
            // ShowBalloonTip is called.
            notifyIcon.Visible = true;
            notifyIcon.Icon = m_NotificationIcon;
            notifyIcon.BalloonTipTitle = title;
            notifyIcon.BalloonTipText = message;
            notifyIcon.BalloonTipIcon = ToolTipIcon.Info;
            // 5000 ms is the display time requested for the balloon.
            notifyIcon.ShowBalloonTip(5000);
            // The returned task is not awaited; the icon is disposed, which also removes it from
            // the tray, after the same 5 seconds the balloon is asked to stay.
            Execute(() => notifyIcon.Dispose(), 5000);
        }

        /// <summary>
        /// Waits the given milliseconds without blocking the caller, then runs the action on
        /// whatever context the await resumes on.
        /// </summary>
        private static async Task Execute(Action action, int timeoutInMilliseconds)
        {
            await Task.Delay(timeoutInMilliseconds);
            action.Invoke();
        }
    }
}
