// Stand-in for DOTween (DG.Tweening): only imported by the game, so the namespace is empty.
namespace DG.Tweening
{
}
