/*
 * Handles two menu actions by opening a new SQL editor. SendSourceToEditor takes the first data
 * trl from the clicked item's invocation point and, if that trl carries source text, puts the text
 * into a fresh editor. CreateTable opens a fresh editor and activates a create-table code snippet
 * loaded from the embedded XML in createTableSnippet, but only when the item has a context trl.
 * Both are static click handlers, and the snippet text is the only state they share.
 */
using Quest.Toad.ActionManagement;
using Quest.Toad.Trl;
using DevExpress.XtraBars;
using Quest.Toad.Util;
using Quest.Toad.Editor;
using Quest.Toad.Processing;
using Quest.Toad.Teradata.Trl.Utils;
using ActiproSoftware.SyntaxEditor;
using System.Xml;
using System.Windows.Forms;

namespace Quest.Toad.Teradata.Doe
{
    public class Actions
    {
        public static void SendSourceToEditor(object sender, ItemClickEventArgs e)
        {
            // A click on an item with no attached action entry does nothing.
            UIActionEntry actionEntry = UIActionEntry.GetUIActionEntry(e.Item);
            if (actionEntry != null)
            {
                // Only the first trl is used; any further selected trls are ignored.
                ITrl[] vTrls = actionEntry.UIInvocationPoint.GetDataTrls();

                if (vTrls == null || vTrls.Length == 0)
                {
                    return; // nothing to do
                }
                // The as-cast means a first trl that has no source text ends the handler quietly.
                ITrlSource vTrlSource = vTrls[0] as ITrlSource;

                if (vTrlSource != null)
                {
                    string source = vTrlSource.Source;
                    SendScriptToNewEditor(source);
                }
            }
        }

        private static void SendScriptToNewEditor(string sql)
        {
            // When no document can be created the script is dropped without any message.
            ISqlDocument doc = SqlDocument.NewSqlDocument();
            if ( doc != null )
            {
                // Put the script into the editor 
                doc.ReceiveSqlResetCursor(sql);
            }
        }


        #region Create Table


        // opens a new editor with the create table snippet activated
        private void openEditorWithSnippet()
        {
            // The cast is needed to reach Editor and Parse; if the new document is not an
            // EditorForm, the whole setup is skipped.
            EditorForm doc = SqlDocument.NewSqlDocument() as EditorForm;
            if (doc != null)
            {
                // When the helper yields no snippet, the editor still gets focus and a parse, just
                // without snippet fields.
                CodeSnippet activeSnippet = CommonUtils.GetSnippetFromText(createTableSnippet);
                if (activeSnippet != null)
                {
                    doc.Editor.IntelliPrompt.CodeSnippets.Activate(activeSnippet);
                }
                doc.Editor.Focus();
                doc.Parse();
            }
        }

        public static void CreateTable(object sender, ItemClickEventArgs e)
        {
            UIActionEntry actionEntry;
            ITrl vTrl;
            EditorForm editorForm;
            // The Busy object spans the lookup and all editor setup, and is disposed on leaving
            // the block, also on an exception.
            using (new Busy())
            {
                actionEntry = UIActionEntry.GetUIActionEntry(e.Item);
                if (actionEntry != null)
                {
                    // The context trl is only tested for null; its value is not passed to the
                    // editor.
                    vTrl = UIActionEntry.GetContextTrl(actionEntry);
                    // if we have a valid context
                    if (vTrl != null)
                    {
                        editorForm = SqlDocument.NewSqlDocument() as EditorForm;
                        if (editorForm != null)
                        {
                            XmlDocument doc = new XmlDocument();
                            // Setting InnerXml parses the string, so malformed snippet XML would
                            // throw here before any editor content is set.
                            doc.InnerXml = createTableSnippet;

                            // The snippet is activated only when exactly one CodeSnippet loads,
                            // which matches the single entry in the embedded XML.
                            CodeSnippet[] codeSnippets = ActiproSoftware.SyntaxEditor.CodeSnippet.LoadFromXml(doc, false);
                            // activate the snippet
                            if (codeSnippets != null && codeSnippets.Length == 1)
                            {
                                editorForm.Editor.IntelliPrompt.CodeSnippets.Activate(codeSnippets[0]);
                            }
                            editorForm.Editor.Focus();
                            editorForm.Parse();
                        }
                    }
                }
            }
            return;
        }

        /// <summary>
        /// The $...$ tokens in the code body match the Literal IDs above, which gives five fields
        /// with their own text as defaults. The CDATA keeps the SQL body from being parsed as XML.
        /// </summary>
        private static string createTableSnippet =
    @"<CodeSnippets xmlns=""http://schemas.microsoft.com/VisualStudio/2005/CodeSnippet"">
	<CodeSnippet Format=""1.0.0"">
		<Header>
			<Title>Create Table</Title>
			<Shortcut>Create_Table</Shortcut>
			<Description>Creates a table</Description>
			<Author>Quest Software</Author>
			<HelpUrl />
			<SnippetTypes>
				<SnippetType>Expansion</SnippetType>
			</SnippetTypes>
			<Keywords>
				<Keyword>$FUNCTION$</Keyword>
			</Keywords>
		</Header>
		<Snippet>
			<Declarations>
				<Literal>
					<ID>DatabaseName</ID>
					<ToolTip>Name of the database</ToolTip>
					<Default>DatabaseName</Default>
				</Literal>
				<Literal>
					<ID>TableName</ID>
					<ToolTip>The name of the table</ToolTip>
					<Default>TableName</Default>
				</Literal>
				<Literal>
					<ID>COL1_Name</ID>
					<ToolTip>Column 1 name</ToolTip>
					<Default>COL1_Name</Default>
				</Literal>				
				<Literal>
					<ID>COL2_Name</ID>
					<ToolTip>Column 2 name</ToolTip>
					<Default>COL2_Name</Default>
				</Literal>
				
				<Literal>
					<ID>COL3_Name</ID>
					<ToolTip>Column 3 name</ToolTip>
					<Default>COL3_Name</Default>
				</Literal>				
			</Declarations>
			<Code Language=""Shared Toad""><![CDATA[
Create Table $DatabaseName$.$TableName$ (
      $COL1_Name$ Integer Primary Key Not Null,
      $COL2_Name$ Varchar(250),
      $COL3_Name$ Varchar(250)
      );
]]></Code>
		</Snippet>
	</CodeSnippet>
</CodeSnippets>";


        #endregion


    }
}
