/*
 * A color picker control that keeps one SolidColorBrush, Selected, in step with three decimal red,
 * green and blue text boxes, a hex text box, clickable ellipses and a palette image. Ellipse
 * clicks, palette clicks or drags, and box edits each build a new brush and assign it to Selected.
 * OnSelectedChanged then writes the color back into all four boxes. The shared _updating flag
 * breaks the loop between the two directions: while it is set, box edits do not rebuild Selected
 * and Selected changes do not rewrite the boxes.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace MyNetLibrary.View.UserControls
{
    /// <summary>
    /// ColorPicker.xaml 的交互逻辑
    /// </summary>
    public partial class ColorPicker : UserControl
    {
        /// <summary>
        /// The default white brush is a single object that every ColorPicker gets as its default
        /// value.
        /// </summary>
        public static readonly DependencyProperty SelectedProperty =
        DependencyProperty.Register("Selected", typeof(SolidColorBrush), typeof(ColorPicker), new PropertyMetadata(new SolidColorBrush(Colors.White) , OnSelectedChanged));

        /// <summary>
        /// 選択中の色のBrush
        /// </summary>
        [Description("Selected Color Brush")]
        [Category("MyColor")]
        public SolidColorBrush Selected
        {
            set { SetValue(SelectedProperty, value); }
            get { return GetValue(SelectedProperty) as SolidColorBrush; }
        }

        private static void OnSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = d as ColorPicker;

            if (self != null &&
                !self._updating)
            {
                self._updating = true;

                var brush = e.NewValue as SolidColorBrush;
                // A null or non-solid value, such as an ellipse whose Fill is another brush type,
                // leaves the boxes showing the previous color.
                if (brush != null)
                {
                    // Each write raises Color_TextChanged, which skips rebuilding Selected because
                    // _updating is set.
                    self.Red.Text = brush.Color.R.ToString();
                    self.Green.Text = brush.Color.G.ToString();
                    self.Blue.Text = brush.Color.B.ToString();

                    var colorText = brush.Color.ToString();//"#xxRRGGBB"
                    // For a color made by FromRgb, ToString gives "#AARRGGBB", so red 255,0,0
                    // gives "#FFFF0000" and the box gets "FF0000", with alpha dropped.
                    self.ColorHex.Text = colorText.Substring(colorText.Length - 6, 6);
                }

                self._updating = false;
            }
        }
        private bool _updating = false;

        public ColorPicker()
        {
            this.InitializeComponent();
        }

        private void Ellipse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var ellipse = sender as Ellipse;

            this.Selected = ellipse.Fill as SolidColorBrush;
        }

        private void ColorPalette_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GetColor(e.GetPosition(this.ColorPalette));
        }

        private void ColorPalette_MouseMove(object sender, MouseEventArgs e)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                GetColor(e.GetPosition(this.ColorPalette));
            }
        }
        private void GetColor(Point pos)
        {
            var img = this.ColorPalette.Source as BitmapSource;

            // Scales control coordinates to bitmap pixels and truncates: X 50 on a control 100
            // wide over a 256-pixel image gives 128.
            var x = (int)(pos.X / this.ColorPalette.ActualWidth * img.PixelWidth);
            var y = (int)(pos.Y / this.ColorPalette.ActualHeight * img.PixelHeight);

            var cropped = new CroppedBitmap(img, new Int32Rect(x, y, 1, 1));

            var pixel = new byte[4];
            // The stride of 4 fits one 32-bit pixel, and the bytes are read in blue, green, red
            // order, so pixel[2] is red and alpha in pixel[3] is ignored.
            cropped.CopyPixels(pixel, 4, 0);

            this.Selected = new SolidColorBrush(Color.FromRgb(pixel[2], pixel[1], pixel[0]));
        }

        private void Color_TextChanged(object sender, TextChangedEventArgs e)
        {
            byte r = 0, g = 0, b = 0;
            // All three boxes must parse as 0 to 255; an empty box or "256" leaves Selected
            // unchanged.
            if (byte.TryParse(this.Red.Text, out r) &&
                byte.TryParse(this.Green.Text, out g) &&
                byte.TryParse(this.Blue.Text, out b) &&
                !this._updating)
            {
                this.Selected = new SolidColorBrush(Color.FromRgb(r, g, b));
            }
        }

        private void ColorHex_TextChanged(object sender, TextChangedEventArgs e)
        {
            uint rgb = 0;
            // Skipped while OnSelectedChanged writes the box.
            if (!this._updating &&
                uint.TryParse(this.ColorHex.Text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb))
            {
                // Takes the low three bytes: "FF8000" gives b 0, g 128, r 255. Any digits above
                // six fall outside these three bytes and are ignored.
                byte b = (byte)(rgb % 256);
                rgb >>= 8;
                byte g = (byte)(rgb % 256);
                rgb >>= 8;
                byte r = (byte)(rgb % 256);

                // _updating keeps the half-updated boxes from rebuilding Selected and keeps
                // OnSelectedChanged from rewriting the hex box while it is typed in.
                this._updating = true;
                this.Red.Text = r.ToString();
                this.Green.Text = g.ToString();
                this.Blue.Text = b.ToString();
                this.Selected = new SolidColorBrush(Color.FromRgb(r, g, b));
                this._updating = false;
            }
        }

        /// <summary>
        /// 對TextBox換行時執行全選
        /// </summary>
        private void Color_SelectAll(object sender, KeyboardFocusChangedEventArgs e)
        {
            (sender as TextBox)?.SelectAll();
        }
        private void Color_SelectAll(object sender, MouseButtonEventArgs e)
        {
            (sender as TextBox)?.SelectAll();
        }

        private void Color_IgnoreSelectAll(object sender, MouseButtonEventArgs e)
        {
            var self = sender as TextBox;
            // On the first click into an unfocused box, the press is marked handled, so the click
            // does not place the caret, and the box is focused instead.
            if (self != null && !self.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                self.Focus();
            }
        }
    }
}
