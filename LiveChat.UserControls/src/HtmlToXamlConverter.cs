using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace LiveChat.UserControls
{
    /// <summary>
    /// 把聊天消息的HTML片段转换为FlowDocument
    /// </summary>
    public static class HtmlToXamlConverter
    {
        private static readonly Regex Tag = new Regex(@"<(/?)([a-zA-Z][\w:]*)([^>]*?)(/?)>|<!--.*?-->", RegexOptions.Singleline);
        private static readonly Regex Attribute = new Regex(@"([\w\-:]+)\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s""'>]+))");

        /// <summary>
        /// 转换HTML: p/div分段, br换行, b/i/u/font/span设置格式, a为超链接, img为图片
        /// </summary>
        /// <param name="html">HTML片段</param>
        /// <returns>FlowDocument</returns>
        public static FlowDocument ConvertHtmlToXaml(string html)
        {
            FlowDocument document = new FlowDocument();
            Paragraph paragraph = new Paragraph();
            Stack<KeyValuePair<string, Span>> open = new Stack<KeyValuePair<string, Span>>();
            html = (html ?? "").Replace("\r", "");
            int position = 0;
            foreach (Match m in Tag.Matches(html))
            {
                AddText(Current(paragraph, open), html.Substring(position, m.Index - position));
                position = m.Index + m.Length;
                if (!m.Groups[2].Success)
                {
                    continue;
                }
                string name = m.Groups[2].Value.ToLower();
                bool closing = m.Groups[1].Value == "/";
                if (name == "p" || name == "div")
                {
                    if (paragraph.Inlines.Count > 0)
                    {
                        document.Blocks.Add(paragraph);
                        paragraph = new Paragraph();
                    }
                    open.Clear();
                }
                else if (name == "br")
                {
                    Current(paragraph, open).Add(new LineBreak());
                }
                else if (name == "img")
                {
                    AddImage(Current(paragraph, open), GetAttribute(m.Groups[3].Value, "src"));
                }
                else if (closing)
                {
                    foreach (KeyValuePair<string, Span> item in open)
                    {
                        if (item.Key == name)
                        {
                            while (open.Pop().Key != name) { }
                            break;
                        }
                    }
                }
                else if (m.Groups[4].Value != "/")
                {
                    Span span = CreateSpan(name, m.Groups[3].Value);
                    if (span != null)
                    {
                        Current(paragraph, open).Add(span);
                        open.Push(new KeyValuePair<string, Span>(name, span));
                    }
                }
            }
            AddText(Current(paragraph, open), html.Substring(position));
            if (paragraph.Inlines.Count > 0 || document.Blocks.Count == 0)
            {
                document.Blocks.Add(paragraph);
            }
            return document;
        }

        private static InlineCollection Current(Paragraph paragraph, Stack<KeyValuePair<string, Span>> open)
        {
            return open.Count > 0 ? open.Peek().Value.Inlines : paragraph.Inlines;
        }

        private static void AddText(InlineCollection inlines, string text)
        {
            if (text.Length == 0)
            {
                return;
            }
            string[] lines = WebUtility.HtmlDecode(text).Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    inlines.Add(new LineBreak());
                }
                if (lines[i].Length > 0)
                {
                    inlines.Add(new Run(lines[i]));
                }
            }
        }

        private static void AddImage(InlineCollection inlines, string src)
        {
            try
            {
                Image image = new Image();
                image.Source = new BitmapImage(new Uri(src, UriKind.RelativeOrAbsolute));
                image.Stretch = Stretch.None;
                inlines.Add(new InlineUIContainer(image));
            }
            catch
            {
            }
        }

        private static Span CreateSpan(string name, string attributes)
        {
            Span span;
            switch (name)
            {
                case "b":
                case "strong":
                    span = new Bold();
                    break;
                case "i":
                case "em":
                    span = new Italic();
                    break;
                case "u":
                    span = new Underline();
                    break;
                case "a":
                    Hyperlink link = new Hyperlink();
                    Uri uri;
                    if (Uri.TryCreate(GetAttribute(attributes, "href"), UriKind.Absolute, out uri))
                    {
                        link.NavigateUri = uri;
                    }
                    span = link;
                    break;
                case "font":
                case "span":
                    span = new Span();
                    break;
                default:
                    return null;
            }
            SetColor(span, GetAttribute(attributes, "color"));
            string size = GetAttribute(attributes, "size");
            if (size != "")
            {
                int fontsize;
                if (int.TryParse(size, out fontsize) && fontsize > 0 && fontsize <= 7)
                {
                    span.FontSize = new double[] { 10, 13, 16, 18, 24, 32, 48 }[fontsize - 1];
                }
            }
            foreach (string style in GetAttribute(attributes, "style").Split(';'))
            {
                string[] pair = style.Split(new char[] { ':' }, 2);
                if (pair.Length < 2)
                {
                    continue;
                }
                string value = pair[1].Trim();
                switch (pair[0].Trim().ToLower())
                {
                    case "color":
                        SetColor(span, value);
                        break;
                    case "font-size":
                        double px;
                        if (double.TryParse(Regex.Replace(value, "[a-zA-Z]", ""), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out px) && px > 0)
                        {
                            span.FontSize = px;
                        }
                        break;
                    case "font-weight":
                        if (value.ToLower() == "bold")
                        {
                            span.FontWeight = FontWeights.Bold;
                        }
                        break;
                    case "font-family":
                        span.FontFamily = new FontFamily(value.Trim('\'', '"'));
                        break;
                }
            }
            return span;
        }

        private static void SetColor(Span span, string color)
        {
            if (color == "")
            {
                return;
            }
            try
            {
                span.Foreground = (Brush)new BrushConverter().ConvertFromString(color);
            }
            catch
            {
            }
        }

        private static string GetAttribute(string attributes, string name)
        {
            foreach (Match m in Attribute.Matches(attributes))
            {
                if (string.Equals(m.Groups[1].Value, name, StringComparison.OrdinalIgnoreCase))
                {
                    return m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value;
                }
            }
            return "";
        }
    }
}
