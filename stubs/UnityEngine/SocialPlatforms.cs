// Stand-in for Unity's social platform API (UnityEngine.SocialPlatforms and its Impl): the files
// only import its namespaces, so each holds one type and nothing more.
namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class LocalUser : ILocalUser { }
}
