/*
 * Shows the saved coin total and plays a coin-fly effect toward the counter; SpawnCoin only
 * animates and never changes the total, so UpdateUICoin must be called after the saved coins
 * change.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class CoinManager : Singleton<CoinManager>
{
    [SerializeField] private TextMeshProUGUI txtCoin;
    [SerializeField] private GameObject prefabCoin;
    public Transform tfSpawnCoin;

    private void Start()
    {
        UpdateUICoin();
    }

    public void UpdateUICoin()
    {
        if (txtCoin)
        {
            txtCoin.text = DataSaveManager.playerSaveData.m_coin.ToString();
        }
    }

    /// Flies coin icons from 'from' (the spawn point by default) to 'to' (the coin counter by default).
    public void SpawnCoin(int amount, Transform from = null, Transform to = null)
    {
        if (!from) from = tfSpawnCoin;
        if (!to && txtCoin) to = txtCoin.transform;
        if (!prefabCoin || !from || !to) return;

        Vector3 end = to.position;
        for (int i = 0; i < amount; i++)
        {
            Transform coin = Instantiate(prefabCoin, from).transform;
            // Each icon starts up to 50 units off the start point on x and y.
            Vector3 start = from.position + new Vector3(Random.Range(-50f, 50f), Random.Range(-50f, 50f), 0f);
            coin.position = start;
            // Arrivals are staggered: with 10 coins the last lands after 0.5 + 9 × 0.03 = 0.77 s,
            // and the end point is fixed when the call starts.
            DOTween.To(() => 0f, t => { if (coin) coin.position = Vector3.Lerp(start, end, t); }, 1f, 0.5f + i * 0.03f)
                .OnComplete(() => { if (coin) Destroy(coin.gameObject); });
        }
    }
}
