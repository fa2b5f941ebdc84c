/*
 * Draws edge-of-screen arrows toward item targets that are off camera. InitListIndicator takes up
 * to eight uncollected transforms from the gameplay goals that are not already tracked and spawns
 * a pooled Indicator for each. While isAvailable is true, FixedUpdate positions each arrow. An
 * indicator whose target is gone or whose object is inactive is returned to the pool, and the list
 * is refilled. OffIndicator stops updates and returns every indicator to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class OffScreenIndicator : MonoBehaviour
{
    [SerializeField] Transform TFParent_ListIndicator;
    [SerializeField] List<Indicator> ListIndicator;
    [SerializeField] Camera mainCamera; 
    [SerializeField] GameObject GO_Indicator;
    [SerializeField] float borderSize = 50f; // distance from screen edge
    /// <summary>
    /// Start sets this to false, so arrows update only after another script turns it on.
    /// </summary>
    public bool isAvailable;

    private void Start()
    {

        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }
      
        isAvailable = false;
    }
    private void FixedUpdate()
    {
        if (isAvailable)
        {

            CheckListIndicator();
        }
    }
    public void CheckListIndicator()
    {
        for (int i = 0; i < ListIndicator.Count; i++)
        {
            UpdateIndicator(i);
        }
    }
    public void OffIndicator()
    {
        isAvailable = false;
        foreach (var item in ListIndicator)
        {
            ObjectPoolingManager.Instance.DespawnPool(item.gameObject);
        }
        ListIndicator.Clear();
    }
    public void InitListIndicator()
    {
        // Counting starts from indicators already in the list, so a refill only adds enough to
        // reach the cap of eight.
        int indicatorCount = ListIndicator.Count;
        foreach(var item in MainCanvas.Instance.popupGameplay.itemTargets)
        {
            if(indicatorCount == 8){
                break;
            }
            for(int i = 0; i < item.listTF_Item.Count;i++)
            {
                if(indicatorCount == 8)break;
                // A transform that already has an indicator is skipped, which keeps refills from
                // duplicating arrows.
                if (ListIndicator.FindIndex(x => x.target == item.listTF_Item[i]) == -1)
                {
                    Indicator indicator = ObjectPoolingManager.Instance.SpawnPooling(GO_Indicator.name, this.transform.position).GetComponent<Indicator>();
                    indicator.Init(item.listTF_Item[i], item.img.sprite);
                    indicator.transform.SetParent(TFParent_ListIndicator);
              
                    indicator.transform.localPosition = Vector3.zero;
                    ListIndicator.Add(indicator);
                    indicatorCount++;
                }
            }
        }
    }
    private void UpdateIndicator(int index)
    {
        // A destroyed target compares equal to null under Unity's rules, so collected items drop
        // out here and the list is refilled with new targets.
        if(ListIndicator[index].target == null || ListIndicator[index].gameObject.activeSelf == false)
        {
            ObjectPoolingManager.Instance.DespawnPool(ListIndicator[index].gameObject);
            ListIndicator.RemoveAt(index);
            InitListIndicator();
            return;
        }

        Vector3 screenPos = mainCamera.WorldToScreenPoint(ListIndicator[index].target.position);
        // A point exactly on an edge counts as off screen.
        bool isOffScreen = screenPos.x <= 0 || screenPos.x >= Screen.width || screenPos.y <= 0 || screenPos.y >= Screen.height;

        if (isOffScreen)
        {
            ListIndicator[index].gameObject.SetActive(true);
            // Giới hạn vị trí trong viền màn hình
            Vector3 clampedPos = new Vector3(
                Mathf.Clamp(screenPos.x, borderSize, Screen.width - borderSize),
                Mathf.Clamp(screenPos.y, borderSize, Screen.height - borderSize),
                0f
            );
            // Example: on a 1080x1920 screen with borderSize 50, a target at screen position
            // (-200, 900) puts the arrow at (50, 900).
            ListIndicator[index].rectIndicator.position = clampedPos;

            // Xoay mũi tên hướng đến target
            Vector2 direction = (screenPos - ListIndicator[index].rectIndicator.position).normalized;
            // Continuing the example, the direction is (-1, 0), so Atan2 gives 180°. Subtracting
            // 90° gives 90°, which turns the arrow's up axis to point left. The 90° offset assumes
            // the arrow sprite points up.
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f;
            ListIndicator[index].arrowUI.rotation = Quaternion.Euler(0, 0, angle);
        }
        else
        {
            ListIndicator[index].gameObject.SetActive(false);
        }
        }
}
