// Stand-in for DOTween (DG.Tweening), the tweening plug-in: the path types its paths take.
namespace DG.Tweening
{
    public enum PathType { Linear }
}
