/*
 * Records one inventory event: the place, the person, and the moment the object was built.
 * registradoPor and localRegistro turn the optional Local and Pessoa into their names, or an empty
 * string when either is null.
 */
using System;

using UR2RFIDMiddleware;

namespace DemoControlePatrimonial
{
    public class Inventario
    {
        private Local _local;
        private Pessoa _pessoa;
        /// <summary>
        /// Taken from the local clock in both constructors and exposed only through a getter, so it
        /// stays fixed after construction.
        /// </summary>
        private DateTime _dtInventario;

        internal Local Local
        {
            get { return _local; }
            set { _local = value; }
        }
        internal Pessoa Pessoa
        {
            get { return _pessoa; }
            set { _pessoa = value; }
        }
        public DateTime DtInventario
        {
            get { return _dtInventario; }
        }
        public string registradoPor
        {
            get
            {
                if (Pessoa == null) { return string.Empty; }
                return Pessoa.Name;
            }
        }
        public string localRegistro
        {
            get
            {
                if (Local == null) { return string.Empty; }
                return Local.Name;
            }
        }

        public Inventario()
        {
            _dtInventario = DateTime.Now;
        }

        public Inventario(Local local, Pessoa pessoa)
        {
            _dtInventario = DateTime.Now;
            Local = local;
            Pessoa = pessoa;
        }
    }
}
