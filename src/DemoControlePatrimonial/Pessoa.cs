/*
 * A person named and tied to an RFID tag; souValida needs a non-empty name and a tag that exists
 * and is valid.
 */
using UR2RFIDMiddleware.Model;

namespace DemoControlePatrimonial
{
	public class Pessoa
	{
		private string _name;
		private RFIDTag _tag = new RFIDTag();

		public Pessoa (string name, string tagid)
		{
			this.Name = name;
			this.Tag.Id = tagid;
		}

		public string Name 
		{
			get { return _name; }
			set { _name = value; }
		}

		public bool souValida
		{
			get
			{
				// Checked first so isValid is never read on a null tag, which callers can set
				// through Tag.
				if (this._tag == null)
				{
					return false;
				}

				if ((string.IsNullOrEmpty(this._name))||(!this._tag.isValid))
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
	}
}
