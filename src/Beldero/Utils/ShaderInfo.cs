using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Beldero.Utils
{
    /// <summary>
    /// A shader the game has loaded, by name, for tools that list shader families.
    /// </summary>
    public class ShaderInfo
    {
        public string ShaderName { get; private set; }

        /// <summary>
        /// A stamp of the loaded shader set. Shaders are only ever added, so their count changes
        /// whenever the set does.
        /// </summary>
        public static string LastUpdated
        {
            get { return Resources.FindObjectsOfTypeAll<Shader>().Length.ToString(); }
        }

        public static IEnumerable<ShaderInfo> All()
        {
            return Resources.FindObjectsOfTypeAll<Shader>().Select(s => new ShaderInfo { ShaderName = s.name });
        }
    }
}
