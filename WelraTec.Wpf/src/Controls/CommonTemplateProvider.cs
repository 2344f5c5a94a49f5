/*
 * Resolves a DataTemplate for an object or a Type. It first looks up a parser registered by type
 * in the dictionary. Failing that, it reads a TemplateParseAttribute on the type and creates the
 * parser named there. That parser chooses the template. When there is no parser, or the parser
 * returns null, it falls back to DefaultTemplate or to a generated TextBox template bound to
 * Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
namespace WelraTec.Wpf.Controls
{
    /// <summary>
    ///  标示模板 解析扩展类
    /// </summary>
    public interface ITemplateParse
    {
        DataTemplate SelectTemplate(object item);
    }



    /// <summary>
    /// 解析的特性
    /// </summary>    
    public class TemplateParseAttribute : Attribute
    {
        private Type m_Type = null;
        public TemplateParseAttribute(Type parseType)
        {
            // Checked in the constructor. Type.IsAssignableFrom(null) returns false, so a null
            // parseType also throws ArgumentException here.
            if (!typeof(ITemplateParse).IsAssignableFrom(parseType))
                throw new ArgumentException("类型必须继承自ITemplateParse");
            m_Type = parseType;
        }

        public ITemplateParse CreateInstance()
        {
            if (m_Type == null)
                return null;
            // Passing true lets a non-public parameterless constructor be used; Activator throws
            // if the type has none.
            return Activator.CreateInstance(m_Type, true) as ITemplateParse;

        }
    }

    /// <summary>
    /// 通用的模板提供者
    /// </summary>
    public class CommonTemplateProvider
    {

        //缓存保存ITemplateParse 的解析对象 避免大量样式时 引发的重复解析
        public readonly Dictionary<Type, ITemplateParse> m_DicParse = new Dictionary<Type, ITemplateParse>();
        public CommonTemplateProvider()
        {

        }
        public static readonly CommonTemplateProvider Default = new CommonTemplateProvider();

        /// <summary>
        /// 当无法获取模板时使用
        /// </summary>
        public DataTemplate DefaultTemplate
        {
            get;
            set;
        }

        public void Add(Type type, ITemplateParse parse)
        {
            // Uses the indexer, so a second Add for the same type replaces the earlier parser.
            m_DicParse[type] = parse;
        }

        /// <summary>
        /// 通过类型获取模板
        /// </summary>
        /// <param name="item">实例对象 或者 类型的Type</param> 
        /// <returns></returns>
        public virtual DataTemplate GetTemplate(object item)
        {
            ITemplateParse parse = null;
            DataTemplate template = null;
            if (item != null)
            {
                //检测
                Type type = item as Type;
                // When item is itself a Type, attributes are read from that type, and the parser
                // is later given the Type object as its item.
                if (type == null)
                {
                    type = item.GetType();
                }
                //检测模板解析对象缓存
                if (!m_DicParse.TryGetValue(type, out parse))
                {
                    //检验是否存在模板特性            
                    object[] templateParses = type.GetCustomAttributes(typeof(TemplateParseAttribute), true);
                    if (templateParses.Any())
                    {
                        parse = (templateParses[0] as TemplateParseAttribute).CreateInstance();

                    }
                }
            }
            //解析相关的模板
            if (parse != null)
            {
                template = parse.SelectTemplate(item);
            }
            // Covers both a missing parser and a parser that returns null.
            return template ?? GetDefaultTemplate(item);

        }

        /// <summary>
        /// 通过键得到模板
        /// </summary>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public virtual DataTemplate GetTemplateByKey(string templateId)
        {
            // The key is a string, so the lookup is done for typeof(string). For example,
            // GetTemplateByKey("Name") returns the default template unless a parser is registered
            // for string.
            return GetTemplate(templateId);
        }

        protected virtual DataTemplate GetDefaultTemplate(object item)
        {
            if (DefaultTemplate != null)
                return DefaultTemplate;
            //自动生成
            DataTemplate template = new DataTemplate();
            // When DefaultTemplate is null, each call builds and seals a new template. It is a
            // TextBox named Part_Text whose Text is bound two-way to Value, and the
            // ElementCopyOptions copy value uses the same binding.
            var frameGrid = new FrameworkElementFactory(typeof(TextBox), "Part_Text");
            var binding = new Binding("Value");
            binding.Mode = BindingMode.TwoWay;
            frameGrid.SetBinding(TextBox.TextProperty, binding);
            frameGrid.SetValue(ElementCopyOptions.UseCopyProperty, true);
            frameGrid.SetBinding(ElementCopyOptions.CopyValueProperty, binding);            
            template.VisualTree = frameGrid;
            template.Seal();
            return template;
        }
    }
}
