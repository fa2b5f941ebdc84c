using DG.Tweening;
using TMPro;
using UnityEngine;

// The "+exp" that pops up over a hole that eats, rises and goes back to the pool.
public class TxtBonusExp : MonoBehaviour
{
	[SerializeField] private TextMeshPro txtExp;

	public void Spawn(int exp, float scale)
	{
		txtExp.text = "+" + exp;
		Vector3 start = transform.position;
		transform.localScale = Vector3.zero;
		transform.DOScale(Vector3.one * scale, 0.3f);
		DOTween.To(() => 0f, h => transform.position = start + Vector3.up * h, 1.5f * scale, 1f)
			.OnComplete(() => ObjectPoolingManager.Instance.DespawnPool(gameObject));
	}
}
