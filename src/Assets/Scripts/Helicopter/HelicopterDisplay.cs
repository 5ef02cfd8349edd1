/*
 * Shows the mesh for the current helicopter skin under m_meshAnchor, choosing the prefab from
 * m_displayList by the last character of the saved helicopter id.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HelicopterDisplay : MonoBehaviour
{
    public GameObject[] m_displayList;
    public Transform m_playerMarker;
    public Transform m_meshAnchor;

    // Start is called before the first frame update
    void Start()
    {
        int id = 0;
        // With no game data, the first prefab is shown.
        if(P_GameManager.instance.m_GameData != null)
        {
            // Only the final character is parsed, so an id ending in 3 selects index 3; a final
            // character that is not a digit makes int.Parse throw.
            id = int.Parse(P_GameManager.instance.m_GameData.m_CurrrentHelicopterId.Substring(P_GameManager.instance.m_GameData.m_CurrrentHelicopterId.Length - 1));

            //Default id
            if (id >= m_displayList.Length || id < 0)
            {
                id = 0;
            }
        }
        GameObject go = Instantiate(m_displayList[id], m_meshAnchor, false);
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);
    }

    public void ChangeSkin()
    {
        int id = int.Parse(P_GameManager.instance.m_GameData.m_CurrrentHelicopterId.Substring(P_GameManager.instance.m_GameData.m_CurrrentHelicopterId.Length - 1));

        //Default id
        if (id >= m_displayList.Length || id < 0)
        {
            id = 0;
        }

        if(m_meshAnchor.childCount > 0)
        {
            // Only the first child is removed, and Unity destroys it at the end of the frame, so
            // the old and new meshes share the anchor until then.
            Destroy(m_meshAnchor.GetChild(0).gameObject);
        }
        GameObject go = Instantiate(m_displayList[id], m_meshAnchor, false);
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);
    }

    public void TakePlayer()
    {
    }

}
