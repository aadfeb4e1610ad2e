// Stand-in for the DOTween library: the scripts import its namespace but call nothing from it.
namespace DG.Tweening
{
}
