/*
 * Asset describing a challenge: display name, its sections and its type.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ChallengeDef", menuName = "ChambouleTout/New ChallengeDef")]
public class ChallengeDef : ScriptableObject
{
    public string displayName;
    public List<Section> sections;

    public ChallengeType type;

    [ContextMenu("Test Challenge")]
    private void TestChallenge()
    {
        AppController app = FindObjectOfType<AppController>();
        if(app != null)
        {
            // Does nothing when no AppController is in the scene.
            app.coreGame.StartChallenge(this);
        }
    }
}
