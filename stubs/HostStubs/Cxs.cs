// Stand-in for the host program's case tree (AspenTech.AspenCxs): nodes by path, and a case that
// holds the values the host stored for its paths.
namespace AspenTech.AspenCxs
{
    using System;
    using System.Collections.Generic;

    public class CxsNode
    {
        public CxsNode(CxsCase cxsCase, string path)
        {
            // A case is the root node of its own tree.
            Case = cxsCase ?? this as CxsCase;
            Path = path;
        }

        public string Path { get; private set; }

        public CxsCase Case { get; private set; }
    }

    public class CxsCase : CxsNode
    {
        private readonly Dictionary<Tuple<string, string>, object> _values = new Dictionary<Tuple<string, string>, object>();

        public CxsCase()
            : base(null, "Top")
        {
        }

        public void BatchSet(string path, string attribute, object value)
        {
            _values[Tuple.Create(path, attribute)] = value;
        }

        /// <summary>
        /// The value stored for the path and attribute, else null.
        /// </summary>
        public object BatchGet(string path, string attribute)
        {
            object value;
            return _values.TryGetValue(Tuple.Create(path, attribute), out value) ? value : null;
        }
    }
}

namespace AspenTech.AspenCxs.CxsViewModel
{
    public enum CxvVariableTypeCode
    {
        CxValue
    }
}
