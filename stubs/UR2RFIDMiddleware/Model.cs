// Stand-in for the UR2 RFID middleware's model: tags, the reader's memory and its singletons.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UR2RFIDMiddleware.Model
{
    public class RFIDTag
    {
        public string Id { get; set; }

        // an EPC as a reader gives it: non-empty, hex digits only
        public bool isValid
        {
            get { return !string.IsNullOrEmpty(Id) && Id.All(Uri.IsHexDigit); }
        }

        public override string ToString()
        {
            return Id;
        }
    }

    public class RFIDMemory
    {
        private readonly List<RFIDTag> _tags = new List<RFIDTag>();

        // the distinct tags read since Clear()
        public List<RFIDTag> Tags
        {
            get { return _tags; }
        }

        public RFIDTag LastTag { get; private set; }

        public bool isLastTagValid
        {
            get { return LastTag != null && LastTag.isValid; }
        }

        public void Clear()
        {
            _tags.Clear();
            LastTag = null;
        }

        internal void Add(string id)
        {
            LastTag = new RFIDTag { Id = id };
            if (!_tags.Exists(tag => tag.Id == id))
            {
                _tags.Add(LastTag);
            }
        }
    }

    public class SingletonBaseClass<T> where T : new()
    {
        private static readonly Lazy<T> _instance = new Lazy<T>(() => new T());

        public static T Instance()
        {
            return _instance.Value;
        }
    }
}
