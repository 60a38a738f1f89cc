// Stand-in for DOTween (DG.Tweening): the scripts import the namespace and use nothing from it.
namespace DG.Tweening
{
	public static class DOTween
	{
	}
}
