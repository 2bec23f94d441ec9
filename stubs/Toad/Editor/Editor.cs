// Stand-in for Toad's SQL editor (Quest.Toad.Editor, .Actions) and the Actipro SyntaxEditor parts it uses (code snippets).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ActiproSoftware.SyntaxEditor;

namespace Quest.Toad.Editor
{
    public class EditorControl : TextBox
    {
        public EditorControl()
        {
            Multiline = true;
            ScrollBars = ScrollBars.Both;
            WordWrap = false;
            Font = new Font(FontFamily.GenericMonospace, 10f);
            IntelliPrompt = new IntelliPrompt(this);
        }

        public IntelliPrompt IntelliPrompt { get; }

        public void LoadString(string text) => Text = text;
    }

    public interface ISqlDocument
    {
        void ReceiveSqlResetCursor(string sql);
    }

    public class EditorForm : Form, ISqlDocument
    {
        public EditorForm()
        {
            Text = "Editor";
            Size = new Size(800, 600);
            Editor = new EditorControl { Dock = DockStyle.Fill };
            Controls.Add(Editor);
        }

        public EditorControl Editor { get; }

        public void ReceiveSqlResetCursor(string sql)
        {
            Editor.LoadString(sql);
            Editor.SelectionStart = 0;
        }

        // Toad re-parses the text for highlighting and navigation; the stand-in editor is plain text.
        public void Parse() { }
    }

    public static class SqlDocument
    {
        // The editor the last NewSqlDocument opened.
        public static EditorForm Last { get; private set; }

        public static ISqlDocument NewSqlDocument()
        {
            Last = new EditorForm();
            return Last;
        }
    }
}

namespace Quest.Toad.Editor.Actions
{
    // A statement the editor offers to the connection before running it the normal way.
    public class SpecialExecuteContext
    {
        public bool Handled { get; set; }
    }
}

namespace ActiproSoftware.SyntaxEditor
{
    public class CodeSnippet
    {
        public string CodeText { get; set; }

        // Literal ID -> default value.
        public Dictionary<string, string> Literals { get; } = new Dictionary<string, string>();

        // The code with each $Literal$ replaced by its default.
        public string ExpandedText
        {
            get
            {
                string text = CodeText ?? string.Empty;
                foreach (KeyValuePair<string, string> literal in Literals)
                    text = text.Replace("$" + literal.Key + "$", literal.Value);
                return text.Replace("$end$", string.Empty).Replace("$selected$", string.Empty);
            }
        }

        // Reads the snippets of a Visual Studio code snippet document.
        public static CodeSnippet[] LoadFromXml(XmlDocument document, bool throwOnError)
        {
            try
            {
                var result = new List<CodeSnippet>();
                foreach (XmlElement element in document.SelectNodes("//*[local-name()='CodeSnippet']"))
                {
                    var snippet = new CodeSnippet
                    {
                        CodeText = Text(element, "Code")
                    };
                    foreach (XmlElement literal in element.SelectNodes(".//*[local-name()='Literal']"))
                        snippet.Literals[Text(literal, "ID")] = Text(literal, "Default");
                    result.Add(snippet);
                }
                return result.ToArray();
            }
            catch (Exception)
            {
                if (throwOnError)
                    throw;
                return null;
            }
        }

        private static string Text(XmlNode node, string name)
        {
            XmlNode child = node.SelectSingleNode(".//*[local-name()='" + name + "']");
            return child == null ? null : child.InnerText;
        }
    }

    public class IntelliPrompt
    {
        public IntelliPrompt(TextBoxBase editor) => CodeSnippets = new CodeSnippetsIntelliPrompt(editor);

        public CodeSnippetsIntelliPrompt CodeSnippets { get; }
    }

    public class CodeSnippetsIntelliPrompt
    {
        private readonly TextBoxBase editor;

        public CodeSnippetsIntelliPrompt(TextBoxBase editor) => this.editor = editor;

        // Inserts the snippet's code at the caret.
        public void Activate(CodeSnippet snippet)
        {
            int at = Math.Min(editor.SelectionStart, editor.Text.Length);
            editor.Text = editor.Text.Insert(at, snippet.ExpandedText);
        }
    }
}
