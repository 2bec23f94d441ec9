/*
 * Shows a Teradata object's script in an editor. CreateScriptControl stores the object and the
 * EditorControl that the base viewer builds. Each later TrlUpdated notification reloads that
 * editor with the text from GetScript. Updates that arrive before CreateScriptControl, or for
 * objects that are not TdBaseScriptTrl, change nothing.
 */
using System;
using Quest.Toad.Dov;
using Quest.Toad.Teradata.Trl.TdBaseTrls;
using Quest.Toad.Trl;
using System.Windows.Forms;
using Quest.Toad.Editor;
using Quest.Toad.Db;

namespace Quest.Toad.Teradata.Dov
{
    class TeradataScriptControl : ScriptControl
    {
        EditorControl control;
        public TeradataScriptControl()
        {
        }

        internal System.Windows.Forms.Control CreateScriptControl(ITrl trl, System.Windows.Forms.Control oldControl)
        {
            this.Trl = trl;

            // Invoke of ScriptControl.CreateScriptViewer, returns an EditorControl for TextTrl
            control = this.CreateScriptViewer(trl, oldControl) as EditorControl;
            return control;
        }

        protected override void TrlUpdated(object sender, EventArgs eventArgs)
        {
            base.TrlUpdated(sender, eventArgs);
            // Errors while fetching or loading the script are swallowed, so the editor keeps its
            // previous text and the base update still stands.
            try
            {
                TdBaseScriptTrl scriptTrl = this.Trl as TdBaseScriptTrl;
                if (scriptTrl != null)
                {
                    string s = scriptTrl.GetScript();
                    updateScriptView(s);
                }
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Takes the string and sets to the script viewer.
        /// </summary>
        /// <param name="script"></param>
        private void updateScriptView(string script)
        {
            if (this.control == null)
            {
                return;
            }
            Action<string> action =
            (string str) =>
            {
                this.control.LoadString(str);
            };
            // LoadString is marshalled to the editor's UI thread when the update arrives on
            // another thread.
            if (control.InvokeRequired)
            {
                this.control.Invoke(action, script);
            }
            else
            {
                action(script);
            }
        }
    }
}
