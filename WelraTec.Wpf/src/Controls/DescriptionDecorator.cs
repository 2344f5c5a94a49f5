/*
 * Defines a content control that carries an extra Description value of any type beside its
 * content, for a template to show; the static constructor registers that property, points the
 * default style at this type and changes its content alignment defaults.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WelraTec.Wpf.Controls
{
    public class DescriptionDecorator : ContentControl
    {
        public static readonly DependencyProperty DescriptionProperty;
        static DescriptionDecorator()
        {
            DescriptionProperty = DependencyProperty.Register(
                  "Description", typeof(object),
                  typeof(DescriptionDecorator),
                  new PropertyMetadata(null));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(DescriptionDecorator),
                new FrameworkPropertyMetadata(typeof(DescriptionDecorator)));
            // Stretch horizontally and Center vertically become this type's default content
            // alignments; an exception from either override is caught, so the type still
            // initializes with the inherited defaults.
            try
            {
                Control.HorizontalContentAlignmentProperty.OverrideMetadata(typeof(DescriptionDecorator),
                  new FrameworkPropertyMetadata(HorizontalAlignment.Stretch));

                Control.VerticalContentAlignmentProperty.OverrideMetadata(typeof(DescriptionDecorator),
                new FrameworkPropertyMetadata(VerticalAlignment.Center));
            }
            catch (Exception)
            {
            }
        }

        public DescriptionDecorator()
        {
        }

        public object Description
        {
            get { return GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }
    }
}
