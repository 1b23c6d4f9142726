/*
 * Groups string constants whose values match their own names, so callers can refer to these
 * identifiers without repeating string literals.
 */
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace DemoControlePatrimonial.Model
{
    /// <summary>
    /// The struct has no instance fields, so it is only used through its constants, for example
    /// MapItem.Fabrica.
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
