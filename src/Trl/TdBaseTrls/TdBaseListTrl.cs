/*
 * Base for list nodes whose query covers one schema: the schema parsed from the location is the
 * query's only parameter. Subclasses choose the icon by overriding ImageIndex, which also serves
 * as the selected icon; -1 is the default.
 */
using Quest.Toad.Trl;
using Quest.Toad.Db;

namespace Quest.Toad.Teradata.Trl.TdBaseTrls
{
    /// <summary>
    /// Base of the lists of objects of a database.
    /// </summary>
    public class TdBaseListTrl : SqlTrl, ITrlImages
    {
        public TdBaseListTrl(string location, IConnection conn)
            : base(location, conn)
        {
            Parameters = new object[] { Parser.Schema };
        }

        public virtual int ImageIndex
        {
            get
            {
                return -1;
            }
        }

        public int SelectedImageIndex
        {
            get
            {
                return ImageIndex;
            }
        }

        public int StateImageIndex
        {
            get
            {
                return -1;
            }
        }
    }
}
