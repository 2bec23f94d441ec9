/*
 * Holds the Teradata module's single user option, whether object lists read the V views instead of
 * the VX views, in a serializable settings object. The shared copy comes from the base GetInstance
 * lookup, and the deserializing constructor hands restoring to CustomDeserializer.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Serialization;
using Quest.Toad.Settings;
using Quest.Toad.Compatibility;
using Quest.Toad.Util;
using Quest.Toad.Util.Controls;




namespace Quest.Toad.Teradata.Settings
{
    [Serializable]
    public sealed class TeradataSettings : ModuleSettings
    {
        public const string SettingId = "Teradata";
        private bool useNonXView;

        public TeradataSettings(SerializationInfo sinfo, StreamingContext sc)
        {
            CustomDeserializer(this, sinfo, sc);
        }
        public TeradataSettings()
        {
            useNonXView = false;
        }

        public static TeradataSettings Instance
        {
            get { return (TeradataSettings)GetInstance(typeof(TeradataSettings)); }
        }

        /// <summary>
        /// When true, the function and procedure list nodes pick their V query instead of the VX
        /// query.
        /// </summary>
        public bool UseNonXView
        {
            get { return useNonXView; }
            set { useNonXView = value; }
        }

    }
}
