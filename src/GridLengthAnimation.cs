/*
 * Storyboard animation for GridLength properties such as grid row and column sizes. The animation
 * clock reports progress from 0 to 1, and GetCurrentValue interpolates linearly between the
 * numeric values of From and To, always producing a star-sized length.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace AutoCallAssistant {
    /// <summary>
    /// 实现基于 GridLength 值属性的 Storyboard 动画。
    /// 结合 BeginStoryboard 使用本控件完成视图元素的伸缩动画
    /// </summary>
    internal class GridLengthAnimation : AnimationTimeline {
        /// <summary>
        /// 属性 From:动画效果开始 GridLength 数值
        /// </summary>
        public static readonly DependencyProperty FromProperty = DependencyProperty.Register("From", typeof(GridLength), typeof(GridLengthAnimation));
        /// <summary>
        /// 属性 To:动画效果结束 GridLength 数值
        /// </summary>
        public static readonly DependencyProperty ToProperty = DependencyProperty.Register("To", typeof(GridLength), typeof(GridLengthAnimation));

        /// <summary>
        /// 设置动画作用的属性类型
        /// </summary>
        public override Type TargetPropertyType {
            get {
                return typeof(GridLength);
            }
        }

        /// <summary>
        /// 创建用于动画的类的新实例。
        /// </summary>
        /// <returns></returns>
        protected override Freezable CreateInstanceCore() {
            // Freezable requires this override so WPF can clone the timeline, for example when a
            // storyboard is frozen or copied.
            return new GridLengthAnimation();
        }

        /// <summary>
        /// 获取或设置动画的起始值。
        /// </summary>
        public GridLength From {
            get {
                return (GridLength)GetValue(FromProperty);
            }
            set {
                SetValue(FromProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置动画的最终值。
        /// </summary>
        public GridLength To {
            get {
                return (GridLength)GetValue(ToProperty);
            }
            set {
                SetValue(ToProperty, value);
            }
        }

        /// <summary>
        /// 获取动画的当前值。
        /// </summary>
        /// <param name="defaultOriginValue">属性的原始值（如果动画没有任何包含值）</param>
        /// <param name="defaultDestinationValue">属性的目标值（如果动画没有目标值）</param>
        /// <param name="animationClock">控制动画如何播放的 AnimationClock（AnimationTimeline 通过其创建动画值）。</param>
        /// <returns>
        /// 一个表达 AnimationTimeline 当前进度的对象。它可以是由 CreateInstanceCore() 创建的 Freezable，也可以是原始值，如果 AnimationTimeline 自身不打算进行动画处理，而是想动画将该值发送到 AnimatedPropertyValues 堆栈的下一个级别中。
        /// </returns>
        public override object GetCurrentValue(object defaultOriginValue, object defaultDestinationValue, AnimationClock animationClock) {
            // Only the numbers of From and To are used. Their unit types are ignored, and
            // defaultOriginValue and defaultDestinationValue are never consulted, so both From and
            // To must be set on the animation.
            Double fromVal = ((GridLength)GetValue(FromProperty)).Value;
            Double toVal = ((GridLength)GetValue(ToProperty)).Value;

            // Both branches give the same straight line from fromVal to toVal: from 3 to 1 at
            // progress 0.25 gives 0.75 × 2 + 1 = 2.5 star, and from 1 to 3 gives 0.25 × 2 + 1 =
            // 1.5 star. CurrentProgress.Value throws when the clock has no progress.
            if (fromVal > toVal) {
                return new GridLength((1 - animationClock.CurrentProgress.Value) * (fromVal - toVal) + toVal, GridUnitType.Star);
            } else {
                return new GridLength(animationClock.CurrentProgress.Value * (toVal - fromVal) + fromVal, GridUnitType.Star);
            }
        }
    }
}
