/*
 * Supplies the data grid control for a Teradata table. It reuses the previous control when that is
 * already this type, otherwise it creates one. It then turns on background processing and binds
 * the node; the cast throws if the node is not a DataTabShowTrl.
 */
using Quest.Toad.Dov;
using Quest.Toad.Trl;
using Quest.Toad.Trl.Common;

namespace Quest.Toad.Teradata.Dov
{
    public class TdTableDataViewControl: TableDataViewControl
    {
        public static System.Windows.Forms.Control CreateTdTableDataViewControl(ShowTrl trl, System.Windows.Forms.Control oldControl)
        {
            TdTableDataViewControl control = oldControl as TdTableDataViewControl;
            if (control == null)
            {
                control = new TdTableDataViewControl();
            }

            trl.BackgroundProcessing = true;
            control.Trl = (DataTabShowTrl)trl;
            return control;
        }
    }
}
