/*
 * Provides a control that shows one of two states and switches between them by visual state.
 * ExecuteFlip moves it to "FlipState1" or "FlipState2" in turn, but only while Flip is true, and
 * _FXFront records which state comes next. Setting AutoFlip to true also turns Flip on.
 * OnApplyTemplate reads both properties once, so a click on the template's "ContentPresenters"
 * grid triggers a flip only if both are true before the template is applied.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace HackingSilverlightLibrary
{
    public class FX : Control
    {
        /// <summary>
        /// True means the next flip goes to FlipState1; it is toggled after every state change.
        /// </summary>
        bool _FXFront = true;

        public FX()
        {
            this.DefaultStyleKey = typeof(FX);
            Flip = false;
            AutoFlip = false;
        }

        public override void OnApplyTemplate()
        {
            // Setting Flip or AutoFlip after this point does not attach the click handler. With
            // both true, the template must contain a Grid named "ContentPresenters".
            if (this.Flip)
            {
                if (this.AutoFlip)
                {
                    ((Grid)GetTemplateChild("ContentPresenters")).MouseLeftButtonDown +=new MouseButtonEventHandler(FXFlip_MouseLeftButtonDown);
                }
            }
            base.OnApplyTemplate();
        }

        private void FXFlip_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ExecuteFlip();
        }

        public void ExecuteFlip()
        {
            // When Flip is false nothing happens and _FXFront keeps its value. With Flip true,
            // three calls go to FlipState1, then FlipState2, then FlipState1 again.
            if (this.Flip)
            {
                VisualStateManager.GoToState(this, _FXFront ? "FlipState1" : "FlipState2", true);
                _FXFront = !_FXFront;
            }
        }

        #region Dependency Properties

        public static readonly DependencyProperty AutoFlipProperty = DependencyProperty.Register(
            "AutoFlip", typeof(bool), typeof(FX), new PropertyMetadata(OnAutoFlipChanged));

        public bool AutoFlip
        {
            get { return (bool)GetValue(AutoFlipProperty); }
            set { this.SetValue(AutoFlipProperty, value); }
        }
        private static void OnAutoFlipChanged(DependencyObject DpObj, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = DpObj as FX;
            // Turning AutoFlip off leaves Flip as it is.
            if (ctrl != null && ctrl.AutoFlip)
            {
                ctrl.Flip = true;
            }
        }
        public static readonly DependencyProperty FlipProperty = DependencyProperty.Register(
            "Flip", typeof(bool), typeof(FX), new PropertyMetadata(OnFlipChanged));
        public bool Flip
        {
            get { return (bool)GetValue(FlipProperty); }
            set { this.SetValue(FlipProperty, value); }
        }
       
        private static void OnFlipChanged(DependencyObject DpObj, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = DpObj as FX;
            if (ctrl != null)
            {
                // The default style, and so the flip template, is chosen here and in the constructor.
                ctrl.DefaultStyleKey = typeof(FX);
            }
        }
        public static readonly DependencyProperty FrontProperty = DependencyProperty.Register(
            "Front", typeof(UIElement), typeof(FX), new PropertyMetadata(null));

        public UIElement Front
        {
            get { return (UIElement)GetValue(FrontProperty); }
            set { this.SetValue(FrontProperty, value); }
        }

        public static readonly DependencyProperty BackProperty = DependencyProperty.Register(
            "Back", typeof(UIElement), typeof(FX), new PropertyMetadata(null));

        public UIElement Back
        {
            get { return (UIElement)GetValue(BackProperty); }
            set { this.SetValue(BackProperty, value); }
        }
        #endregion
    }
}
