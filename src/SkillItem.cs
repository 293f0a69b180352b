/*
 * A skill entry in a UI list that holds serialized references to its level and name labels and to
 * its level, background, selected and max-level sprites. It keeps private fields for learn data
 * and character data, exposes the learn data through the read-only Data property, and offers a
 * public SkillClickCallback delegate that receives the item itself.
 */
using System;
using OBRERIX.CW;
using UnityEngine;

public class SkillItem : MonoBehaviour
{
    public Action<SkillItem> SkillClickCallback;

    [SerializeField]
    private UILabel _levelLabel;

    [SerializeField]
    private UILabel _nameLabel;

    [SerializeField]
    private UISprite _lvSprite;

    [SerializeField]
    private UISprite _backgroundSprite;

    [SerializeField]
    private UISprite _selectedSprite;

    [SerializeField]
    private UISprite _maxLevelSprite;

    private LearnDataNode _data;
    private CharacterBaseNode _characterData;

    public LearnDataNode Data
    {
        get { return _data; }
    }

	void Start ()
    {

	}

    private void Dispose()
    {
        
    }

    private void OnClick()
    {
        
    }

    public void Initial(LearnDataNode data, CharacterBaseNode characterData)
    {
        
    }

    public void SetFocus(bool focus)
    {
        
    }

    public void UpdateUI()
    {
        
    }
}
