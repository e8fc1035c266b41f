/*
 * Counts dim requests, playing the board's dim-up animation when the count leaves zero and
 * dim-down when it returns to zero. Showing the dim adds one extra count, which a coroutine
 * removes after m_minimumDimDisplay seconds. So a Dim followed at once by UnDim goes 0 to 2 to 1,
 * and the dim stays visible until the timer takes it to 0.
 */
using UnityEngine;
using System.Collections;

public class BoardDim : MonoBehaviour 
{
    [SerializeField] private GameObject m_dimActivateObject;
    [SerializeField] private float m_minimumDimDisplay;
    [SerializeField] private bool m_showDim;

    private int m_dim = 0;

    /// <summary>
    /// Resets the count without playing either animation.
    /// </summary>
    public void Clear() {m_dim = 0; StopAllCoroutines();}
    
    public void Dim( )
    {
        if(m_dim == 0)
        {
            ShowDim(true);
        }
        m_dim++;
    }

    public void UnDim()
    {
        m_dim--;
        if( m_dim == 0 )
        {
            ShowDim( false );
        }
    }

    public void TearDown()
    {
       m_dim = 0;
       StopAllCoroutines();
       ShowDim( false );
    }

    IEnumerator WaitForMinimumDimDisplay()
    {
        yield return new WaitForSeconds( m_minimumDimDisplay );
        UnDim();
    }

    void ShowDim( bool show )
    {
        if( show )
        {
            m_dim++;

            StartCoroutine(WaitForMinimumDimDisplay());
        }

        if (m_dimActivateObject != null && m_showDim)
        {
            m_dimActivateObject.GetComponent<Animation>().Stop();
            m_dimActivateObject.GetComponent<Animation>().Play(show ? "BoardDimUp" : "BoardDimDown");
        }
    }
}
