using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// One unlocked peak on the daily login screen: its title and its survivors, one row per group, the rescued ones
// lit and the others dark. Each rescued survivor brings its coins every day: when the screen counts the bonus
// (UpdateZoneGroupAnim), the rescued survivors pop one after the other, every animSpeed seconds, and add their
// coins to the screen's count (UIDailyLoginScreen.SetRewordTxt). They shine while the screen scrolls through the
// peaks (OnRoleShining) and jump when the bonus is collected (OnRoleJumpAction).
public class DailyLoginMountainZoneItem : MonoBehaviour
{
    private const float k_TitleHeight = 120f;
    private const float k_RowHeight = 100f;
    private const float k_RoleWidth = 80f;
    private const float k_JumpHeight = 30f;

    private static readonly Color k_ColorRescued = Color.white;
    private static readonly Color k_ColorNotRescued = new Color(0.3f, 0.3f, 0.3f, 1f);
    private static readonly Color k_ColorShining = new Color(1f, 0.9f, 0.4f, 1f);

    [SerializeField] private Image m_TitleImage;
    [SerializeField] private Localize m_TitleName;
    [SerializeField] private Transform m_RoleRoot;

    private class Role
    {
        public MemberConfigItem member;
        public bool rescued;
        public int reward;
        public bool counted;
        public Image image;
    }

    private List<Role> m_Roles = new List<Role>();

    private void Awake()
    {
        UIDailyLoginScreen.OnRoleShining += OnRoleShining;
        UIDailyLoginScreen.OnRoleJumpAction += OnRoleJumpAction;
    }

    private void OnDestroy()
    {
        UIDailyLoginScreen.OnRoleShining -= OnRoleShining;
        UIDailyLoginScreen.OnRoleJumpAction -= OnRoleJumpAction;
    }

    public void Init(List<DailyLoginGroupVO> groups, string id, Sprite titleImage, string titleName, UIAnchorLayoutTool layoutTool)
    {
        gameObject.name = "Zone_" + id;

        m_TitleImage.sprite = titleImage;
        m_TitleName.SetTerm(titleName);

        for (int g = 0; g < groups.Count; g++)
        {
            DailyLoginGroupVO group = groups[g];
            for (int m = 0; m < group.m_members.Count; m++)
            {
                Role role = new Role();
                role.member = group.m_members[m];
                role.rescued = group.m_rescued[m];
                role.reward = Global.RewardConfig.GetRewardNumberByMemberType(role.member.IsVip);

                GameObject roleObject = new GameObject("Role_" + role.member.m_id);
                roleObject.transform.SetParent(m_RoleRoot, false);
                roleObject.transform.localPosition = new Vector3(m * k_RoleWidth, -g * k_RowHeight, 0f);
                role.image = roleObject.AddComponent<Image>();

                m_Roles.Add(role);
            }
        }

        RectTransform rect = transform as RectTransform;
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, k_TitleHeight + groups.Count * k_RowHeight);

        ResetRoles();
    }

    // Counts the rescued survivors one by one (true), or stops counting (false).
    public void UpdateZoneGroupAnim(bool play)
    {
        StopAllCoroutines();

        if (play)
        {
            StartCoroutine(CR_CountRoles());
        }
    }

    // The count is skipped: every rescued survivor shows as counted at once (the screen shows the whole bonus).
    public void SkipZoneSkipAnim()
    {
        StopAllCoroutines();

        foreach (Role role in m_Roles)
        {
            if (role.rescued)
            {
                role.counted = true;
                role.image.transform.localScale = Vector3.one;
            }
        }
    }

    // The screen is shown (true: the survivors wait to be counted again) or hidden (false).
    public void UpdateZone(bool switchOn)
    {
        StopAllCoroutines();

        if (switchOn)
        {
            ResetRoles();
        }
    }

    private IEnumerator CR_CountRoles()
    {
        foreach (Role role in m_Roles)
        {
            if (!role.rescued || role.counted)
            {
                continue;
            }

            yield return new WaitForSeconds(UIDailyLoginScreen.animSpeed);

            role.counted = true;
            role.image.transform.localScale = Vector3.one * 1.3f;
            role.image.transform.DOScale(1f, UIDailyLoginScreen.animSpeed);

            SoundManager.Instance.PlayOneShotSound(SFXLib.FX.DailyLoginEarnSingleCoin, transform);
            UIDailyLoginScreen.Instance.SetRewordTxt(role.reward);
        }
    }

    private void ResetRoles()
    {
        foreach (Role role in m_Roles)
        {
            role.counted = false;
            role.image.color = role.rescued ? k_ColorRescued : k_ColorNotRescued;
            role.image.transform.localScale = Vector3.one;
        }
    }

    private void OnRoleShining(bool shining)
    {
        foreach (Role role in m_Roles)
        {
            if (role.rescued)
            {
                role.image.color = shining ? k_ColorShining : k_ColorRescued;
            }
        }
    }

    private void OnRoleJumpAction()
    {
        foreach (Role role in m_Roles)
        {
            if (role.rescued)
            {
                Transform roleTransform = role.image.transform;
                float y = roleTransform.localPosition.y;
                DOTween.Sequence()
                    .Append(roleTransform.DOLocalMoveY(y + k_JumpHeight, 0.15f))
                    .Append(roleTransform.DOLocalMoveY(y, 0.15f));
            }
        }
    }
}
