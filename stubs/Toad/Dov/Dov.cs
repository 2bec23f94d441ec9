// Stand-in for Toad's object views (Quest.Toad.Dov): plain WinForms controls showing a TRL's grid, properties, table data or script.
using System;
using System.Windows.Forms;
using Quest.FastData;
using Quest.Toad.Editor;
using Quest.Toad.Trl;
using Quest.Toad.Util.Controls;

namespace Quest.Toad.Dov
{
    public class DovUserControl : UserControl
    {
        private ITrl trl;

        // The view shows its TRL's data once its query has run, and again whenever the query is done.
        public ITrl Trl
        {
            get { return trl; }
            set
            {
                SqlTrl old = trl as SqlTrl;
                if (old != null)
                    old.QueryDone -= TrlUpdated;
                trl = value;
                SqlTrl current = value as SqlTrl;
                if (current != null)
                    current.QueryDone += TrlUpdated;
                if (current != null && current.Loaded)
                    TrlUpdated(current, EventArgs.Empty);
            }
        }

        protected virtual void TrlUpdated(object sender, EventArgs eventArgs) { }

        protected static FastTable DataOf(ITrl trl) => (trl as SqlTrl)?.FastTable;
    }

    // The rows of a list TRL; CreateTrl makes the node of a row.
    public class BaseGridViewControl : DovUserControl
    {
        public BaseGridViewControl()
        {
            Grid = new FastTableGrid();
            Controls.Add(Grid);
        }

        public FastTableGrid Grid { get; }
        public CreateTrlCallback CreateTrl { get; set; }

        public static BaseGridViewControl CheckControl(ShowTrl trl, Control old, CreateTrlCallback create)
        {
            BaseGridViewControl control = old as BaseGridViewControl ?? new BaseGridViewControl();
            control.CreateTrl = create;
            return control;
        }

        public ITrl GetRowTrl(int rowIndex)
        {
            FastTable table = DataOf(Trl);
            return CreateTrl == null || table == null ? null : CreateTrl(Trl, table.Rows[rowIndex]);
        }

        protected override void TrlUpdated(object sender, EventArgs eventArgs) => Grid.LoadTable(DataOf(Trl));
    }

    // The columns of a TRL's result shown as name/value lines.
    public class BasePropertyViewControl : BaseGridViewControl
    {
        public static BasePropertyViewControl CheckControl(ITrl trl, Control old) => old as BasePropertyViewControl ?? new BasePropertyViewControl();

        protected override void TrlUpdated(object sender, EventArgs eventArgs) => Grid.LoadProperties(DataOf(Trl));
    }

    // The rows of a DataTabShowTrl.
    public class TableDataViewControl : BaseGridViewControl
    {
    }

    // Creates the editor of a script view.
    public class ScriptControl : DovUserControl
    {
        public EditorControl CreateScriptViewer(ITrl trl, Control old) => old as EditorControl ?? new EditorControl();
    }
}
