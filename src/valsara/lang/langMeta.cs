/*
 * Wraps a serializable integer id, defaulting to 0, and compares instances by that id alone.
 */
using UnityEngine;


namespace Valsara.lang {
    [System.Serializable]
    public class langMeta {
        public int id = 0;
        public langMeta(int id = 0) {
            this.id = id;
        }

        /// <summary>
        /// Distinct instances with equal ids count as the same; a null argument throws when reading
        /// meta.id.
        /// </summary>
        public bool isSameObj(langMeta meta) {
            if (this.id != meta.id) {
                return false;
            }
            return true;
        }

    }
}
