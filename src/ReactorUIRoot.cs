/*
 * Builds and updates the segmented reactor gauge in the HUD. BuildUI clones the SubGauge template
 * once per charge, stacking equal-height segments downward inside BGGauge. FillAmoutChange then
 * spreads the current amount across the segments, 100 units each. When the bonus is used, bonus
 * segments are tinted green and tweened full one after another. Dropping below 100 starts warning
 * colour tweens and shows ReactorUIView, and regaining 100 stops them. Initialise must run first
 * because it creates the segment list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ReactorUIRoot : MonoBehaviour
{
    public Image ReactorSprite;
    public Transform TipToPoint;
    public Image BGGauge;
    public ReactorGauge SubGauge;

    public CanvasGroup ReactorFader;

    public GameObject ReactorUIView;

    private int m_previousAmount = 0;
    private List<ReactorGauge> m_instanciatedMarkers;
    private Player m_player;
    public void Initialise(Player player)
    {
        m_player = player;
        m_instanciatedMarkers = new List<ReactorGauge>();
        // Starts with white colours and the warning view hidden.
        StopTween();
    }

    public void EnterShip()
    {
        // Fades to 0.1 alpha rather than zero, so the gauge stays faintly visible inside the ship.
        TweenAlpha.AddTween(ReactorFader.gameObject, 1, 0.1F, 0.5f);
    }

    public void OnSafeArea()
    {
        TweenAlpha.AddTween(ReactorFader.gameObject, ReactorFader.alpha, 1, 0.5f);
    }

    public void OnConsumeItem()
    {
        BuildUI(true);
        // The coroutine and the loop below both act on the bonus segments. With a max of 5 and a
        // bonus of 2, both touch indices 3 and 4.
        StartCoroutine(ConsumeRoutine()) ;
		int max = m_player.Reactor.MaxReactorCharge;
		int bonus = m_player.Reactor.ReactorChargeBonus;
		int i = max - bonus;
		for ( ; i < max; ++i) {
			m_instanciatedMarkers [i].FillAmoutChange (0); 
		}
    }

    IEnumerator ConsumeRoutine()
    {
        int chargeCount = m_player.Reactor.MaxReactorCharge ;
        int bonusChargeCount = m_player.Reactor.ReactorChargeBonus;
       
        for (int i = chargeCount - bonusChargeCount;i < chargeCount; ++i)
        {
            // Yielding on each TweenFill fills the bonus segments one at a time, 0.6 real seconds
            // apiece.
            yield return m_instanciatedMarkers[i].TweenFill();
        }
    }

    public void BuildUI(bool usebonus = false)
    {
        // Old segments are destroyed first so a rebuild never stacks duplicates.
        for (int i = m_instanciatedMarkers.Count - 1; i >= 0; --i)
        {
            Destroy(m_instanciatedMarkers[i].gameObject);
        }
        m_instanciatedMarkers.Clear();

        int actuelCharges = m_player.Reactor.MaxReactorCharge;
        if (!usebonus)
            actuelCharges -= m_player.Reactor.ReactorChargeBonus;
        for (int i = 0; i < actuelCharges; ++i)
        {
            ReactorGauge newRoot = Object.Instantiate<ReactorGauge>(SubGauge, SubGauge.transform.parent);
            newRoot.gameObject.SetActive(true);
            m_instanciatedMarkers.Add(newRoot);
            float sizeY = 1.0F / actuelCharges;
            newRoot.Initialise(new Vector2(BGGauge.rectTransform.rect.width, sizeY* BGGauge.rectTransform.rect.height));
            // Each segment is 1/n of BGGauge's height and is offset downward by i of those
            // heights. With 4 segments, the third sits half the gauge height below the first.
            newRoot.transform.localPosition = 
				-(float)i*sizeY*new Vector3(0, BGGauge.rectTransform.rect.height, 0);
            newRoot.transform.SetAsFirstSibling();
            if (usebonus)
            {
                if(i >= (m_player.Reactor.MaxReactorCharge - m_player.Reactor.ReactorChargeBonus))
                    newRoot.SetColor(Color.green);
            }
        }
        // The template itself stays hidden; only its clones are shown.
        SubGauge.gameObject.SetActive(false);
    }

    public void FillAmoutChange(int currentAmout, int maxAmount)
    {
        if (currentAmout < maxAmount)
        {
            TweenScale.AddTween(ReactorSprite.gameObject, Vector3.one * 1.3f, Vector3.one, 0.15f);
        }

        float currentRestAmount = currentAmout;
        // maxAmount / 100 is integer division, so 350 means 3 segments. The gauge is rebuilt when
        // fewer segments exist than that.
        if (m_instanciatedMarkers.Count < maxAmount / 100)
        {
            BuildUI();
        }
        for (int i = 0;i< maxAmount / 100; ++i)
        {
            // Each segment takes up to 100 of what remains. With 250, the ratios are 1, 1, 0.5,
            // then 0.
            float ratio =  Mathf.Clamp01(currentRestAmount / 100.0f);
            if (m_instanciatedMarkers.Count > i)
            {
                m_instanciatedMarkers[i].FillAmoutChange(ratio);
                currentRestAmount -= 100;
            }
        }

        // These checks fire only when the amount crosses 100 since the previous call.
        if (currentAmout < 100 && m_previousAmount >= 100)
        {
            BGGauge.GetComponent<TweenColor>().enabled = true;
            ReactorSprite.GetComponent<TweenColor>().enabled = true;
            ReactorUIView.SetActive(true);
        }

        if(currentAmout >= 100 && m_previousAmount < 100)
        {
            StopTween();
        }

        m_previousAmount = currentAmout;
    }

    void StopTween()
    {
        BGGauge.GetComponent<TweenColor>().enabled = false;
        ReactorSprite.GetComponent<TweenColor>().enabled = false;
        BGGauge.color = Color.white;
        ReactorSprite.color = Color.white;
        ReactorUIView.SetActive(false);
    }
}
