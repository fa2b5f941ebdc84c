/*
 * Shows one collection goal in the gameplay UI: an item icon, a remaining-count label and a tick
 * that appears when the goal is complete. Init sets the icon from Resources, and ClaimItem then
 * removes one collected transform from listTF_Item. ClaimItem spawns a pooled copy of the icon
 * that flies to this goal and updates the label at once. When the list becomes empty it swaps the
 * label for the tick, plays a voice line and hides the goal after 1.5 seconds. OffScreenIndicator
 * also reads listTF_Item to choose its targets.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemTarget : MonoBehaviour
{
    public Image img;
    [SerializeField] private Image imgWhite;
    [SerializeField] private TextMeshProUGUI txtAmount;
    [SerializeField] private GameObject GO_Tick;
    public string m_ID;
    /// <summary>
    /// Transforms still to be collected; its count is shown as "x" plus the count, and removing an
    /// entry also stops OffScreenIndicator from picking it.
    /// </summary>
    public List<Transform> listTF_Item = new List<Transform>();
    /// <summary>
    /// The last punch tween on this icon, kept so it can be killed before a new punch starts and
    /// punches don't stack.
    /// </summary>
    Tween tween;

    public void Init(string id)
    {
        GO_Tick.gameObject.SetActive(false);
        txtAmount.gameObject.SetActive(true);
        m_ID = id;
        img.sprite = Resources.Load<Sprite>("Textures/Item/" + m_ID);
        // The white overlay reuses the same sprite, so Init must run before ClaimItem, which also
        // flies img.sprite.
        imgWhite.sprite = img.sprite; 
    }
    public void ClaimItem(Transform tfItem, Action act)
    {
        // Removal happens before UpdateUI, so the label shows the new count: three items left and
        // one claimed gives "x2".
        listTF_Item.Remove(tfItem);
        //ObjectPooling
        GameObject go = ObjectPoolingManager.Instance.SpawnPooling("ItemMoveTarget", this.transform.position);
        ItemMoveToTarget item = go.GetComponent<ItemMoveToTarget>();
        item.transform.SetParent(MainCanvas.Instance.TF_MidPanel);
        item.InitAndMove(this.img.sprite, this.transform, () =>
        {
            // Scale is reset before the new punch, so an arrival that interrupts a running punch
            // starts again from size 1.
            this.transform.localScale = Vector3.one;
            act();
            //Tween
            tween.Kill();
            tween = transform.DOPunchScale(new Vector2(0.1f, 0.1f), 0.1f, 10, 1);
        });
        //UPdate UI
        UpdateUI();

        // Completion is decided when the item is claimed, not when its flying copy lands, so the
        // tick can show while copies are still moving.
        if(listTF_Item.Count == 0)
        {
            txtAmount.gameObject.SetActive(false);
            GO_Tick.gameObject.SetActive(true);
        
         // The int overload of Random.Range excludes 4, so one of the four voice cases is picked
         // each time.
         switch (UnityEngine.Random.Range(0, 4))
            {
                case 0:
                    SoundManager.Instance.PlaySoundOneShotButton(SoundType.SFX_voice_delicious);
                    break;
                case 1:
                    SoundManager.Instance.PlaySoundOneShotButton(SoundType.SFX_voice_sodelicious);
                    break;
                case 2:
                    SoundManager.Instance.PlaySoundOneShotButton(SoundType.SFX_voice_tasty);
                    break;
                case 3:
                        SoundManager.Instance.PlaySoundOneShotButton(SoundType.SFX_voice_yummy);
                    break;
            }
            GO_Tick.GetComponent<Animator>().Play("AnimTick");
            DOVirtual.DelayedCall(1.5f, () =>
            {
                this.gameObject.SetActive(false);
            });

        }

    
        
    }
    public void UpdateUI()
    {
        txtAmount.text = "x" + listTF_Item.Count;
    }

}
