/*
 * Plays a tap-to-open animation on gacha boxes in this sub-menu and puts the boxes back when the
 * menu is switched off. Each frame, Update checks for a left click and raycasts from the main
 * camera, then starts a DOTween sequence on the transform that was hit. isGachaAnim blocks new
 * clicks until that sequence completes. m_currentSeq keeps the sequence so that
 * SetActiveState(false) can kill it and ResetGachaBox can return every box to its slot.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class UIDailyGachaScreen : UIGroupSubMenu
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance is null while no screen exists.
    /// </summary>
    static UIDailyGachaScreen _instance;

    public Transform[] gachaBoxTrans;

    RaycastHit raycastHit;
    Ray ray;

    bool isGachaAnim;

    private Sequence m_currentSeq;

    #region 属性

    public static UIDailyGachaScreen Instance
    {
        get
        {
            return _instance;
        }
    }
    #endregion

    #region unity回调

    protected override void Awake()
    {
        _instance = this;
        base.Awake();
    }


    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    protected override void OnDestroy()
    {
        _instance = null;
        base.OnDestroy();
    }

    /// <summary>
    /// GameData Ready回调
    /// </summary>
    void OnGameDataReady()
    {
    }

    public override void SetActiveState(bool switchOn)
    {
        base.SetActiveState(switchOn);

        if(switchOn)
        {
            
        }
        else
        {
            Debug.Log("================XXXXXXXXXXXXXXX===============");
            if (m_currentSeq != null)
            {
                // Passing false kills the sequence without jumping to its end, so OnComplete does
                // not run and the flag is cleared here instead.
                TweenExtensions.Kill(m_currentSeq, false);
                isGachaAnim = false;
                ResetGachaBox();
            }
        }
    }

    void Update()
    {
        GachaBoxHit();
    }

    #endregion

    #region 扭蛋动画
    void GachaBoxHit()
    {
        if (Input.GetMouseButtonDown(0) && !isGachaAnim)
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // The first collider within 200 units is animated as a box, whatever object it belongs
            // to.
            if (Physics.Raycast(ray, out raycastHit, 200) && raycastHit.collider.gameObject != null)
            {
                Debug.LogError("================="+raycastHit.collider.gameObject.name);
                StartGachaAnim(raycastHit.collider.gameObject.transform);
            }
        }
    }

    void StartGachaAnim(Transform gachaBox)
    {
        isGachaAnim = true;
        m_currentSeq = DOTween.Sequence();

        // The rotate and scale tweens are started from callbacks, so they run alongside the
        // following move instead of being timed by the sequence.
        m_currentSeq.Append(gachaBox.DOLocalMoveX(120, 0.6f)).AppendCallback(delegate 
        {
            gachaBox.DOLocalRotate(new Vector3(90, 0, 0), 0.45f);
        }).AppendCallback(delegate
        {
            gachaBox.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.45f);
        }).Append(gachaBox.DOLocalMove(new Vector3(160,-30, -95), 0.3f))
            .AppendCallback(delegate
            {
                 Tweener t1 = gachaBox.Find("gaizi").DOLocalRotate(new Vector3(0, -100, 0), 0.25f);
            }).OnComplete(delegate 
            {
                isGachaAnim = false; 
            });
    }

    void ResetGachaBox()
    {
        int[] boxShareMax = new int[8] { -90, -6, 77, 160, -90, -6, 77, 160 };
        for (int i = 0; i < gachaBoxTrans.Length; i++)
        {
            // Boxes are laid out in two rows: with 8 boxes, indices 0 to 3 sit at y 0 and 4 to 7
            // at y -240, each taking its z from boxShareMax.
            if (i < (gachaBoxTrans.Length / 2))
            {
                gachaBoxTrans[i].localPosition = new Vector3(0, 0, boxShareMax[i]);
            }
            else
            {
                gachaBoxTrans[i].localPosition = new Vector3(0, -240, boxShareMax[i]);
            }
            
            gachaBoxTrans[i].localScale = Vector3.one;
            gachaBoxTrans[i].localRotation = Quaternion.identity;
            gachaBoxTrans[i].Find("gaizi").localRotation = Quaternion.identity;
        }
    }
    #endregion
}
