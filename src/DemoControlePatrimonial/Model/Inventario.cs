/*
 * Records one inventory event: when it happened, taken from the clock at construction, and
 * optionally where and by whom.
 */
using System;

namespace DemoControlePatrimonial.Model
{
	public class Inventario
	{
		/// <summary>
		/// Assigned only in the constructors, because DtInventario has no setter.
		/// </summary>
		private DateTime _dtInventario;
		private Local _local;
		private Pessoa _pessoa;
		
		public Inventario ()
		{
			this._dtInventario = DateTime.Now;
		}
		
		public Inventario(Local local, Pessoa pessoa)
		{
			this._dtInventario = DateTime.Now;

			this.Local = local;
			this.Pessoa = pessoa;
		}
		
		public System.DateTime DtInventario
		{
			get 
			{
				return this._dtInventario;
			}
		}
		
		/// <summary>
		/// Yields an empty string rather than throwing when Local is null; registradoPor does the
		/// same for a null Pessoa.
		/// </summary>
		public string localRegistro
		{
			get
			{
				if (this.Local == null)
				{
					return string.Empty;
				}
				else
				{
					return this.Local.Nome;
				}
			}
		}

		public string registradoPor
		{
			get
			{
				if (this.Pessoa == null)
				{
					return string.Empty;
				}
				else
				{
					return this.Pessoa.Name;
				}
			}
		}

		
		internal Local Local 
		{
			get { return this._local; }
			set { this._local = value; }
		
		}

		
		internal Pessoa Pessoa 
		{
			get { return this._pessoa; }
			set { this._pessoa = value; }
		
		}
	}
}
