using UnityEngine;

namespace SolroLio
{
    // The noon quests tab of PopupTreasure (its ItemQuestActive rows are children).
    public class ContentNoonActive : MonoBehaviour
    {
    }
}
