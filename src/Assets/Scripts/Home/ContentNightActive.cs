using UnityEngine;

namespace SolroLio
{
    // The night quests tab of PopupTreasure (its ItemQuestActive rows are children).
    public class ContentNightActive : MonoBehaviour
    {
    }
}
