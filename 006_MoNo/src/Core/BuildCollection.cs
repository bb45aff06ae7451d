/*
 * Groups dependents into one root node whose sources are its own elements, so building the
 * collection reaches every listed dependent. Its own stamp starts at zero.
 */
using System.Collections;
using System.Collections.Generic;

namespace MoNo.Core
{
    public class BuildCollection : List<IDependent>, IDependent
    {
        #region IBreath implementation

        private Breath _breath;
        public int BreathCount { get { return _breath.BreathCount; } }
        public void Touch() { _breath.Touch(); }

        #endregion
        #region IDependent implementation

        public IEnumerable<IBreath> Sources { get { foreach (var x in this) yield return x; } }

        #endregion
    }
}
