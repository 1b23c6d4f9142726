/*
 * Describes a named place that is identified by an RFID tag and may have a map point. souValido
 * checks the name and the tag, and souValidoMapa also requires that a map point is present.
 */
using System;
using UR2RFIDMiddleware.Model;
using Garvavo.Model.Mapa;

namespace DemoControlePatrimonial.Model
{
	public class Local
	{
		private string _nome;
		/// <summary>
		/// Starts as a new PontoMapa, so with the two-argument constructor souValidoMapa depends
		/// only on souValido unless PontoMapa is later set to null.
		/// </summary>
		private PontoMapa _pontoMapa = new PontoMapa();
        private RFIDTag _tag = new RFIDTag();

		public Local (string name, string tagid)
		{
			this.Nome = name;
			this.Tag.Id = tagid;
		}

		/// <summary>
		/// Passing null for ponto makes souValidoMapa false.
		/// </summary>
		public Local (string name, string tagid, PontoMapa ponto)
		{
			this.Nome = name;
			this.Tag.Id = tagid;
			this.PontoMapa = ponto;
		}
		public string Nome 
		{
			get { return this._nome; }
			// Trims the name, so "  Sala 1 " is stored as "Sala 1". A null value throws here.
			set { this._nome = value.Trim(); }
		}
		
		public PontoMapa PontoMapa
		{
			get 
			{
				return this._pontoMapa;
			}
			set 
			{
				this._pontoMapa = value;
			}
		}

		public bool souValido
		{
			get
			{
				if (this._tag == null)
				{
					return false;
				}
				
				// A name made only of spaces is empty after trimming and fails this length check.
				if ((this._nome.Length == 0)||(!this._tag.isValid))
				{
					return false;
				}
				
				return true;
			}
		}

		public bool souValidoMapa
		{
			get
			{
				if (souValido == false)
				{
					return false;
				}

				if (this.PontoMapa == null)
				{
					return false;
				}

				return true;
			}
		}

        public RFIDTag Tag
        {
            get
            {
                return this._tag;               
            }

            set
            {
				this._tag = value; 
            }
        }
		
	}
}
