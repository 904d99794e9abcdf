/*
 * Shows or hides a promotion button and puts the promotion texture on a menu mesh, driven by
 * PromotionSystem's availability event. Availability lives in a static flag that outlives this
 * object. On Start the button is hidden unless the flag is set. The event sets the flag and shows
 * the button with the texture. Complete tells PromotionSystem the promotion is finished and hides
 * the button.
 */
using Velralix;
using Velralix.Utils;
using UnityEngine;

public class PromotionController : Singleton<PromotionController>
{
    private GameObject m_promoButton;
    private static bool m_isPromotionProductAvaliable = false;
    private GameObject m_promoGO;

    public GameObject PromoButton
    {
        get
        {
            if(m_promoButton == null)
            {
                // Searched by tag on first use and again whenever the cached reference is null,
                // including after that object is destroyed.
                m_promoButton = GameObject.FindWithTag("PromotionButton");
            }

            return m_promoButton;
        }
    }

    public GameObject PromoGO
    {
        get
        {
            if(m_promoGO == null)
            {
                // The textured object is the first child of the GUI element named menu_promotion.
                m_promoGO = GuiManager.getInstance().getElement("menu_promotion").transform.GetChild(0).gameObject;
            }

            return m_promoGO;
        }
    }

    private void Awake()
    {
    }

    private void Start()
    {
        Init();
    }

    private void OnEnable()
    {
        // Only events raised while enabled are received; Init then depends on the static flag for
        // earlier ones.
        PromotionSystem.OnPromotionProductAvailable += OnPromotionProductAvailable;
    }

    private void OnDisable()
    {
        PromotionSystem.OnPromotionProductAvailable -= OnPromotionProductAvailable;
    }

    public void Complete()
    {
        PromotionSystem.Instance.CompletePromotion();
        m_isPromotionProductAvaliable = false;

        PromoButton.SetActive(false);
    }

    private void Init()
    {
        if(m_isPromotionProductAvaliable == false)
        {
            PromoButton.SetActive(false);
        }
        else
        {
            PromoGO.GetComponent<MeshRenderer>().material.mainTexture = PromotionSystem.Instance.LandscapePromoTexture;
        }
    }

    private void OnPromotionProductAvailable()
    {
        m_isPromotionProductAvaliable = true;
        PromoButton.SetActive(true);
        PromoGO.GetComponent<MeshRenderer>().material.mainTexture = PromotionSystem.Instance.LandscapePromoTexture;
    }
}
