/*
 * Shows a share view for one collection item. ShowSharePanel looks the item up by id. It then
 * either fills the letter panel with the item's description or spawns a rotating 3D copy of its
 * model under an anchor, and turns the panel on. ButtonClose reverses this: it hides the spawned
 * renderers, both sub-panels and the rotation, then shows the scroll content panel again. The
 * spawned copy is kept in tempShareObject between calls and is destroyed only when the next item
 * is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICollectionSharePanel : UIGroup
{
    public UIGroup scrollContentPanel;
    public UIGroup letterSharePanel;
    public UIGroup modelSharePanel;

    public GameObject MeshContent3D;
    public Transform MeshContent3DAnchor;

    public Image shareItemBg;
    public Image shareItemImage;
    public Text shareContenText;

    //For Test
    public PickupCollection SharePrefabTest;

    private GameObject tempShareObject;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        // Rotation stays off until a model is shown; ShowSharePanel turns it on and ButtonClose
        // turns it off again.
        MeshContent3D.GetComponent<Rotate3DWorld>().enabled = false;
    }

    public override void SetActiveState(bool switchOn)
    {
        base.SetActiveState(switchOn);
        UpdateUISharePanel();
    }

    /// <summary>
    /// 根据不同类型的items显示不同的图片
    /// </summary>
    public void ShowSharePanel(string id)
    {
        letterSharePanel.SetActiveState(false);
        modelSharePanel.SetActiveState(false);

        // item.m_type is read without a null check, so the id must resolve to an item.
        CollectionConfigItem item = Global.GetCollectionItem(id);

        // Only one spawned model exists at a time. A reference to an object that was already
        // destroyed compares equal to null in Unity, so it is skipped here.
        if (tempShareObject != null)
        {
            Destroy(tempShareObject.gameObject);
        }

        if (item.m_type == ItemType.High)
        {
            shareContenText.text = item.m_desc;
            letterSharePanel.SetActiveState(true);
        }
        else
        {
            modelSharePanel.SetActiveState(true);
            MeshContent3D.GetComponent<Rotate3DWorld>().enabled = true;

            if (item.ModelPrefab != null)
            {
                tempShareObject = Instantiate(item.ModelPrefab);
            }
            else
            {
                tempShareObject = Instantiate(SharePrefabTest.gameObject) as GameObject;

            }

            tempShareObject.transform.SetParent(MeshContent3DAnchor);
            tempShareObject.transform.localPosition = Vector3.zero;
            // The object is parented first, so the zero position and the factor of 150 are
            // relative to the anchor. A prefab at unit scale ends up 150 times the anchor's scale.
            tempShareObject.transform.localScale = Vector3.one * 150.0f;
        }

        SetActiveState(true);
    }

    public void ButtonClose()
    {
        if (tempShareObject != null)
        {
            Renderer[] tempRenderer = tempShareObject.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < tempRenderer.Length;i++)
            {
                tempRenderer[i].enabled = false;
            }

            Debug.Log("===========ButtonClose===========");
        }

        SetActiveState(false);

        letterSharePanel.SetActiveState(false);
        modelSharePanel.SetActiveState(false);

        MeshContent3D.GetComponent<Rotate3DWorld>().enabled = false;

        scrollContentPanel.SetActiveState(true);
    }

    public void ButtonShare()
    {
        Debug.Log("============ButtonShare===========");
    }

    private void UpdateUISharePanel()
    {

    }
}
