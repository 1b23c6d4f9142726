/*
 * Describes a named place identified by an RFID tag id, with an optional map id, and groups a set
 * of area name constants in MapItem.
 */
using UR2RFIDMiddleware.Model;

namespace DemoControlePatrimonial
{
    public class Local
    {
        private double _latitude;
        private double _longitude;
        private string _name;
        private string _mapid;
        /// <summary>
        /// Created with the field so both constructors can assign Tag.Id directly without building
        /// a tag first.
        /// </summary>
        private RFIDTag _tag = new RFIDTag();

        #region PROPERTIES
        public string Name { get { return _name; } set { _name = value; } }
        public RFIDTag Tag { get { return _tag; } set { _tag = value; } }
        public string Mapid { get { return _mapid; } set { _mapid = value; } }
        #endregion

        public Local(string name, string tagid)
        {
            Name = name;
            Tag.Id = tagid;
        }

        /// <summary>
        /// Same as the two-argument constructor but also sets Mapid, which otherwise stays null.
        /// </summary>
        public Local(string name, string tagid, string mapid)
        {
            Name = name;
            Tag.Id = tagid;
            Mapid = mapid;
        }
    }

    /// <summary>
    /// Holds only constant area names and no instance data.
    /// </summary>
    public struct MapItem
    {
        public const string EstoqueMateriaPrima = "EstoqueMateriaPrima";
        public const string Laboratorio = "Laboratorio";
        public const string Expedicao = "Expedicao";
        public const string Envase = "Envase";
        public const string Fabrica = "Fabrica";
    }
}
