/*
 * Shows a three-slot window onto an ordered list of harvest goals, starting at the goal the
 * ordered harvest rule has reached. Start clears the grid, waits a frame, then creates and lays
 * out three rows. Update reads the progress every frame, hides slots that run past the last goal,
 * and sets up the others with the goal's required total and its counter.
 */
using System.Collections;
using System.Collections.Generic;
using static GameRules;
using UnityEngine;
using Utilities.SingletonPattern;

public class ShowOrderedHarvestDetails : MonoBehaviour
{
    [SerializeField] private GameObject m_harvestDetailsPrefab;
    [SerializeField] private GameBoard m_boardController;
    [SerializeField] private GameRuleOrderedExactHarvest m_orderedHarvestController;
    [SerializeField] private LayoutGrid m_layoutGrid;

    private List<GameObject> m_createdObjects = new List<GameObject>();
	
    // Use this for initialization
    IEnumerator Start()
    {
        m_layoutGrid.ClearChildren();

        yield return null;

        m_createdObjects.Clear();

        for (int i = 0; i < 3; i++ )
        {
            GameObject harvestObject = Instantiate(m_harvestDetailsPrefab);
            harvestObject.transform.parent = m_layoutGrid.transform;
            harvestObject.transform.localScale = m_harvestDetailsPrefab.transform.localScale;
            m_createdObjects.Add(harvestObject);
        }

        m_layoutGrid.RepositionChildren();
    }

    // Update is called once per frame
    void Update()
    {
        RuleData ruleData = Utilities.SingletonPattern.SingletonManager.Get<GameFlowManager>().CurrentBoard.m_ruleData;
        // Before Start has created the rows, the list is empty and nothing happens. With five
        // goals and progress 3, the slots show goals 3 and 4, and the third slot is hidden.
        for (int i = 0; i < m_createdObjects.Count; i++ )
        {
            int progress = m_orderedHarvestController.GetCurrentProgress();
            int index = i + progress;
            bool exists = index < ruleData.m_harvestTargets.Length;
            var currentGameObject = m_createdObjects[i];
            currentGameObject.SetActive(exists);

            if (exists)
            {
                int required = ruleData.m_harvestTargets[index].m_totalRequired;
                Harvestable harvestable = null;
                // A goal with no harvestable references is shown with a null harvestable.
                if (ruleData.m_harvestTargets[index].m_harvestableREFs.Length > 0)
                {
                    harvestable = ruleData.m_harvestTargets[index].m_harvestableREFs[0].Get();
                }
                var counter = m_orderedHarvestController.GetCounterFor(index);
                currentGameObject.GetComponent<HarvestTypeDetails>().SetUpFor(harvestable, required, counter);                                                     
            }
        }
    }
}
