/*
 * Shows a modal message dialog whose text, button labels and visible parts come from a bit mask of
 * the class's flag constants, optionally with a picture or a trailing hyperlink. Each public
 * static overload creates a fresh dialog, gives it an owner, runs the matching private overload
 * and then copies the checkbox state into the shared static dontAskIsChecked. The image and
 * hyperlink overloads prepare their extra content, then fall through to the plain private
 * overload, which applies the flags and calls ShowDialog. ShowMessageWindow is a separate,
 * modeless path with no buttons.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace BrireVex
{
    /// <summary>
    /// PPCustomDialog.xaml 的交互逻辑
    /// </summary>
    public partial class PPCustomDialog : Window
    {
        public PPCustomDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shared by all dialogs and overwritten after every static call, so it must be read right
        /// after the call that showed the dialog. It is bool? because IsChecked is.
        /// </summary>
        public static bool? dontAskIsChecked = false;
        /// <summary>
        /// The flags are single bits meant to be ORed together; for example, RETRY_CANCEL_BUTTON |
        /// WITHOUT_NO_BUTTON is 0xA.
        /// </summary>
        public const int DONT_ASK_AGAIN_BUTTON = 0x1; 
        public const int RETRY_CANCEL_BUTTON = 0x2; 
        public const int OK_BUTTON = 0x4;
        public const int WITHOUT_NO_BUTTON = 0x8;
        public const int OK_BUTTON_IGotIt = 0x10;
        public const int HYPERLINK_TEXT = 0x20;

        public static bool? ShowCustomDialog(Window owner, string text, string caption, int buttonStyle)
        {
            PPCustomDialog dialog = new PPCustomDialog();
            dialog.Owner = owner;
            bool? result = dialog.ShowCustomDialog(text, caption, buttonStyle);
            dontAskIsChecked = dialog.chkDontShowAgain.IsChecked;
            return result;
        }

        public static bool? ShowCustomDialog(Window owner, string text, string caption, int buttonStyle, string imageUri)
        {
            PPCustomDialog dialog = new PPCustomDialog();
            dialog.Owner = owner;
            bool? result = dialog.ShowCustomDialog(text, caption, buttonStyle, imageUri);
            dontAskIsChecked = dialog.chkDontShowAgain.IsChecked;
            return result;
        }

        public static bool? ShowCustomDialog(Window owner, string text, string caption, int buttonStyle, string hyperlink, string hyperlink_text)
        {
            PPCustomDialog dialog = new PPCustomDialog();
            dialog.Owner = owner;
            bool? result = dialog.ShowCustomDialog(text, caption, buttonStyle, hyperlink, hyperlink_text);
            dontAskIsChecked = dialog.chkDontShowAgain.IsChecked;
            return result;
        }

        private bool? ShowCustomDialog(string text, string caption, int buttonStyle)
        {
            this.WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
            // With HYPERLINK_TEXT set, the text is left as the hyperlink overload built it. If
            // another overload passes that flag, the text is never assigned.
            if ((buttonStyle & PPCustomDialog.HYPERLINK_TEXT) <= 0)
            {
                this.txtQuestion.Text = text;
            }
            this.Title = caption;

            if ((buttonStyle & PPCustomDialog.DONT_ASK_AGAIN_BUTTON) > 0)
            {
                this.chkDontShowAgain.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.chkDontShowAgain.Visibility = System.Windows.Visibility.Collapsed;
            }

            AllConfig aConfig = (AllConfig)this.FindResource("AllConfig");
            PPMLang pp = new PPMLang();
            // OK_BUTTON wins over OK_BUTTON_IGotIt when both are set; with neither, btnYes keeps
            // its existing label.
            if ((buttonStyle & PPCustomDialog.OK_BUTTON) > 0)
            {
                btnYes.Content = pp.GetStringByLang((PPMLang.Lang)aConfig.UILang, PPMLang.StrID.IDS_OK);
            }
            else if ((buttonStyle & PPCustomDialog.OK_BUTTON_IGotIt) > 0)
            {
                btnYes.Content = pp.GetStringByLang((PPMLang.Lang)aConfig.UILang, PPMLang.StrID.IDS_IGOTIT);
            }

            // Checked after the OK labels, so RETRY_CANCEL_BUTTON overrides either of them. Only
            // this flag relabels btnNo.
            if ((buttonStyle & PPCustomDialog.RETRY_CANCEL_BUTTON) > 0)
            {
                btnYes.Content = pp.GetStringByLang((PPMLang.Lang)aConfig.UILang, PPMLang.StrID.IDS_RETRY);
                btnNo.Content = pp.GetStringByLang((PPMLang.Lang)aConfig.UILang, PPMLang.StrID.IDS_CANCEL);
            }

            // Without Button No
            if ((buttonStyle & PPCustomDialog.WITHOUT_NO_BUTTON) > 0)
            {
                btnNo.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                btnNo.Visibility = System.Windows.Visibility.Visible;
            }

            // Blocks until the window closes. The Yes and No handlers set DialogResult, which ends
            // the modal loop and becomes the return value.
            bool? result = this.ShowDialog();
            return result;
        }

        private bool? ShowCustomDialog(string text, string caption, int buttonStyle, string imageUri)
        {
            // A null or empty imageUri skips the picture and shows the plain dialog with the
            // caller's flags unchanged.
            if (imageUri !=null && imageUri.Length >0)
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.UriSource = new Uri(imageUri, UriKind.RelativeOrAbsolute);
                image.EndInit();
                // Check whether the image height is greater than the allowed part of the screen
                double iHeight = image.PixelHeight;
                // For example, on a 1080-pixel-high primary screen the limit is 648, so a
                // 900-pixel image gets a zoom ratio of 0.72. The same ratio on both axes keeps the
                // image's proportions.
                double iAllowHeight = SystemParameters.PrimaryScreenHeight * 0.6;
                if (iHeight > iAllowHeight)
                {
                    // Resizing
                    double zoomRatio = iAllowHeight / iHeight;
                    TransformedBitmap tbBitmap = new TransformedBitmap(
                        image,
                        new ScaleTransform(zoomRatio, zoomRatio)
                        );
                    image1.Source = tbBitmap;
                }
                else
                {
                    image1.Source = image;
                }
                image1.Visibility = Visibility.Visible;

                btnNo.Visibility = System.Windows.Visibility.Collapsed;
                // The call below sets No from the style, so the image dialog asks it to stay hidden.
                buttonStyle |= PPCustomDialog.WITHOUT_NO_BUTTON;
            }

            return ShowCustomDialog(text, caption, buttonStyle);
        }

        private bool? ShowCustomDialog(string text, string caption, int buttonStyle, string hyperlink, string hyperlink_text)
        {
            // Without HYPERLINK_TEXT, the link arguments are ignored and the plain overload shows
            // the text as usual.
            if ((buttonStyle & PPCustomDialog.HYPERLINK_TEXT) > 0)
            {
                // Clearing Text first empties the inlines, so the message run is followed directly
                // by the link.
                txtQuestion.Text = string.Empty;
                txtQuestion.Inlines.Add(new Run(text));

                Hyperlink hl = new Hyperlink(new Run(hyperlink_text));
                // new Uri(string) needs an absolute URI and throws UriFormatException otherwise,
                // before the dialog is shown.
                hl.NavigateUri = new Uri(hyperlink);
                hl.RequestNavigate += new RequestNavigateEventHandler(Hyperlink_RequestNavigate);
                txtQuestion.Inlines.Add(hl);
            }

            return ShowCustomDialog(text, caption, buttonStyle);
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            System.Diagnostics.ProcessStartInfo ps = new System.Diagnostics.ProcessStartInfo(e.Uri.AbsoluteUri);
            // Shell execute lets the system open the URI with its default handler. Setting Handled
            // stops the hyperlink from trying to navigate by itself.
            ps.UseShellExecute = true;
            System.Diagnostics.Process.Start(ps);
            e.Handled = true;
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Uses Show rather than ShowDialog, so it returns at once. With both buttons collapsed and
        /// no border, closing the window is left to the caller, and dontAskIsChecked is not
        /// touched.
        /// </summary>
        public void ShowMessageWindow(string text, string caption)
        {
            this.WindowStyle = WindowStyle.None;
            this.txtQuestion.Text = text;
            this.Title = caption;
            //buttons Yes/No are no longer necessary
            this.btnYes.Visibility = System.Windows.Visibility.Collapsed;
            this.btnNo.Visibility = System.Windows.Visibility.Collapsed;
            this.Show();
        }
    }
}
