/*
 * Holds an asset's description, date, value and RFID tag, along with its list of inventory
 * records. souValido decides whether the asset is usable from the description and the tag.
 */
using System;
using System.Collections.Generic;
using UR2RFIDMiddleware.Model;
using DemoControlePatrimonial.Model;

namespace DemoControlePatrimonial
{
	public class Bem
	{
		private DateTime _data;
		private string _descricao;
		private decimal _valor;

		/// <summary>
		/// The list is created once per asset and ObtemInventarios returns this same instance, so
		/// callers add or remove records on it directly.
		/// </summary>
		List<DemoControlePatrimonial.Model.Inventario> _inventarios = new List<DemoControlePatrimonial.Model.Inventario>();
		RFIDTag _tag = new RFIDTag();
		
		public Bem()
		{
		}

		/// <summary>
		/// Writes the id into the RFIDTag created by the field initializer instead of building a
		/// new tag.
		/// </summary>
		public Bem (string descricao, DateTime data, decimal valor, string tag)
		{
			this.Descricao = descricao;
			this.Data = data;
			this.Valor = valor;
			this.Tag.Id = tag;
		}

		public DateTime Data 
		{
			get { return _data; }
			set { _data = value; }
		}
		
		public string Descricao 
		{
			get { return _descricao; }
			set { _descricao = value; }
		}
		
		/// <summary>
		/// False when Tag was set to null, the description is null or empty, or the tag reports
		/// itself invalid. The null check runs first, so isValid is never read on a null tag.
		/// </summary>
		public bool souValido
		{
			get
			{
				if (this._tag == null)
				{
					return false;
				}

				if ((string.IsNullOrEmpty(this._descricao))||(!this._tag.isValid))
				{
					return false;
				}

				return true;
			}

		}
		public RFIDTag Tag 
		{
			get { return _tag; }
			set { _tag = value; }
		}
		public decimal Valor 
		{
			get { return _valor; }
			set { _valor = value; }
		}

		public List<DemoControlePatrimonial.Model.Inventario> ObtemInventarios()
		{
			return _inventarios;
		}

	}
}
