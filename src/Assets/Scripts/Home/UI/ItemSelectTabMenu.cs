/*
 * Menu tab button. Select enlarges and shows the background, locks the button and replays the
 * selection animation from its first frame; UnSelect reverses all of these. Start replaces the
 * serialized Animator with the one on this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemSelectTabMenu : MonoBehaviour
{
    [SerializeField] private Button btnSelect;
    [SerializeField] private Image imgBG;
    [SerializeField] private Animator anim;
    private void Start()
    {
        anim = GetComponent<Animator>();
    }
    public void Select()
    {
        imgBG.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        imgBG.enabled = true;
        btnSelect.interactable = false;
        anim.enabled = true;
        anim.Play("SelectMenuButton", 0, 0);
    }
    public void UnSelect()
    {
        anim.enabled = false;
        imgBG.transform.localScale = Vector3.one;
        imgBG.enabled = false;
        btnSelect.interactable = true;
    }
}
