/*
 * Builds and runs one step of the newbie tutorial: the constructor takes a step ID, and
 * SetCommands turns it into an ordered list of NBCommand objects, most of which point at UI
 * transforms looked up at build time. Play runs only the command at m_iNowIndex, Next moves the
 * index forward by one and runs the command it lands on, and Skip moves the index to the last
 * command without running anything. Steps lead on either through m_strNextID, which only some IDs
 * set, or through an NBCommandPlayNewbie command at the end of the list. NewNewbie makes a second
 * node with the same ID, index and command entries.
 */
using UnityEngine;
using System.Collections.Generic;

using OBRERIX.CW;
using OBRERIX.CW.UI;
using Acme.CW.UI;

/// <summary>
/// One tutorial step. Its progress is the index into commands, so callers must go through Play and
/// Next in order for the commands to run one after another.
/// </summary>
public class NewbieDataNode
{
	/// <summary>
	/// Position of the current command in commands. It starts at 0, and only Next and Skip move it.
	/// Once it reaches commands.Count, Play does nothing.
	/// </summary>
	public int m_iNowIndex;
	/// <summary>
	/// Step ID given to the constructor. SetCommands picks its command list by this ID and checks
	/// it against NewbieCommandManager.m_arrAllNewbieIds.
	/// </summary>
	public string m_strID = string.Empty;
	/// <summary>
	/// ID of the step that follows this one. It stays empty unless SetCommands sets it, which
	/// happens for Teaching1 (to Teaching2), Teaching4 (to Teaching5) and Teaching7 (to Teaching8).
	/// Teaching1005 and Teaching1006 set it to empty on purpose.
	/// </summary>
	public string m_strNextID = string.Empty;
	/// <summary>
	/// Ordered script for this step, rebuilt by SetCommands. The order of Add calls is the order in
	/// which Play and Next run the commands.
	/// </summary>
	public List<NBCommand> commands = new List<NBCommand>();
	
	/// <summary>
	/// Builds the command list at once, so every UI transform the step needs must already exist
	/// when the node is created. Any side effect inside a case, such as changing the player's
	/// character ID, also happens here and not when the commands are played.
	/// </summary>
	public NewbieDataNode(string strID)
	{
		m_strID = strID;
		m_iNowIndex = 0;
		
		SetCommands();
	}
	
	/// <summary>
	/// 生成新的
	/// </summary>
	public NewbieDataNode NewNewbie()
	{
		// The constructor runs SetCommands again for the same ID, with all of its side effects and
		// UI lookups, and it recomputes m_strNextID. The list it builds is then thrown away below.
		NewbieDataNode newbieDataNode = new NewbieDataNode(this.m_strID);
		newbieDataNode.m_iNowIndex = this.m_iNowIndex;
		// Replaces the freshly built list with the entries of this node's list, in the same order,
		// so both nodes step through the same commands from the copied index.
		newbieDataNode.commands.Clear();
		foreach(NBCommand commands in this.commands)
		{
			newbieDataNode.commands.Add(commands);
		}
		
		return newbieDataNode;
	}
	
	/// <summary>
	/// 執行
	/// </summary>
	public void Play()
	{
		// An index at or past the end means the step has finished, so the call simply returns. For
		// example, with 3 commands, an index of 3 runs nothing.
		if(m_iNowIndex >= this.commands.Count)
			return;
		
		this.commands[m_iNowIndex].Execute();
	}
	
	/// <summary>
	/// 下一個
	/// </summary>
	public void Next()
	{
		// Moves forward before playing, so the command at the old index is never run a second
		// time. With 4 commands and an index of 3, Next moves to 4 and Play returns without
		// running anything. Calling it again keeps increasing the index without effect.
		m_iNowIndex++;
		this.Play();
	}
	
	/// <summary>
	/// 跳至結束
	/// </summary>
	public void Skip()
	{
		// With an empty list, Count - 1 would be -1, so the index is left alone.
		if(this.commands.Count == 0)
			return;
		
		// Only moves the index and runs nothing. With 5 commands the index becomes 4, and the next
		// call to Next takes it to 5, where Play stops.
		m_iNowIndex = this.commands.Count - 1;
	}
	
	/// <summary>
	/// 安排 Commands
	/// </summary>
	void SetCommands()
	{
		// Clears the list first, so a rebuild never keeps commands from an earlier call.
		this.commands.Clear();
		// An ID missing from the master list leaves commands empty and m_strNextID unchanged. Play
		// is then a no-op for this node.
		if(!NewbieCommandManager.m_arrAllNewbieIds.Contains(m_strID))
		{
			Debug.LogError("錯誤的新手教學ID或此ID尚未加到列表中");
			return;
		}
		
		// Each case adds commands in playback order. A case for an ID that is in the master list
		// but has no entry here falls through to default and leaves the list empty.
		switch(m_strID)
		{
			case "Teaching1":
			{
				// Runs while the node is being built, before any command has played.
				OBRERIX.CW.PlayerStatus.m_Instance.m_strUseCharID = "C001";
				this.commands.Add(new NBCommandSetNewbieStatusID(m_strID));
			
				this.commands.Add(new NBCommandLoadNewbieStage(0, 500, "ST500"));
			
				// Teaching1 continues through m_strNextID, not through an NBCommandPlayNewbie
				// command.
				m_strNextID = "Teaching2";
				break;
			}
			
			case "Teaching2":
			{
				this.commands.Add(new NBCommandSetNewbieStatusID(m_strID));
				this.commands.Add(new NBCommandShowScreenBackground(true));
			
				// The same BtnGroup and SystemBackground transforms are looked up again further
				// down. Each lookup passes the transform to its SetActiveGObj command at build
				// time.
				Transform transform = Game.NewbieCommand.GetItemTransformFromUI<UICity>(Game.UI.Get<UICity>(), "BtnGroup", true);
				// This pair is passed false as its second flag here, and the matching pair after
				// the second dolly is passed true, so the two objects are switched around the
				// camera sequence in between.
				this.commands.Add(new NBCommandSetActiveGObj(true, false, transform));
			
				transform = Game.NewbieCommand.GetItemTransformFromUI<UISystem>(Game.UI.Get<UISystem>(), "SystemBackground", true);
				this.commands.Add(new NBCommandSetActiveGObj(true, false, transform));
				this.commands.Add(new NBCommandCameraMovement_Dolly(1.0f, 2.32f, 0.0f));
				this.commands.Add(new NBCommandTimeDelay(0.5f));
				this.commands.Add(new NBCommandShowTitle(true, 15, 9999));
				this.commands.Add(new NBCommandCameraMovement_Dolly(2.32f, 1.0f, 5.0f));
			
				transform = Game.NewbieCommand.GetItemTransformFromUI<UICity>(Game.UI.Get<UICity>(), "BtnGroup", true);
				this.commands.Add(new NBCommandSetActiveGObj(true, true, transform));
			
				transform = Game.NewbieCommand.GetItemTransformFromUI<UISystem>(Game.UI.Get<UISystem>(), "SystemBackground", true);
				this.commands.Add(new NBCommandSetActiveGObj(true, true, transform));
				this.commands.Add(new NBCommandAddNewbieSchedule(m_strID));
				this.commands.Add(new NBCommandTimeDelay(1.0f));
				this.commands.Add(new NBCommandShowScreenBackground(false));
				// The step ends by handing control to Teaching3 through a command, so m_strNextID
				// stays empty.
				this.commands.Add(new NBCommandPlayNewbie("Teaching3"));
				break;
			}
			
			case "Teaching3":
			{
				this.commands.Add(new NBCommandSetNewbieStatusID(m_strID));
				this.commands.Add(new NBCommandDialogue(false, true, true, 2009));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));
			
				Transform transform = Game.NewbieCommand.GetItemTransformFromUI<UICity>(Game.UI.Get<UICity>(), "BtnSkill", true);
				this.commands.Add(new NBCommandPromptFocus2(false, 1, true, transform, 0));
				this.commands.Add(new NBCommandSwitchBtnSkip(true, true, m_strID));
				// Only the first SkillBase entry whose SkillBaseImage has m_iIndex 0 gets a focus
				// command. If none matches, no command is added and the list is one shorter.
				List<Transform> ts0 = Game.NewbieCommand.GetItemsTransformFromUI<UISkill>(Game.UI.Get<UISkill>(), "SkillBase", true);
				for(int i=0; i<ts0.Count; i++)
				{
					transform = ts0[i];
					SkillBaseImage skillBaseImage = transform.GetComponent<SkillBaseImage>();
					if(skillBaseImage != null && skillBaseImage.m_iIndex == 0)
					{
						this.commands.Add(new NBCommandPromptFocus2(false, 1, true, transform, 1));
						break;
					}
				}
				this.commands.Add(new NBCommandShowScreenBackground(true));
				this.commands.Add(new NBCommandSwitchBtnSkip(true, false, string.Empty));
				this.commands.Add(new NBCommandTimeDelay(3.0f));
				this.commands.Add(new NBCommandSwitchBtnSkip(true, true, m_strID));
				transform = Game.NewbieCommand.GetItemTransformFromUI<UISkill>(Game.UI.Get<UISkill>(), "BtnLevelUp", true);
				this.commands.Add(new NBCommandSetActiveGObj(true, false, transform));
				this.commands.Add(new NBCommandShowScreenBackground(false));
			
				transform = Game.NewbieCommand.GetItemTransformFromUI<UISkill>(Game.UI.Get<UISkill>(), "BtnLearn", true);
				this.commands.Add(new NBCommandPromptFocus2(false, 1, true, transform, 0));
				this.commands.Add(new NBCommandAddNewbieSchedule(m_strID));
				// The status moves to Teaching4 in the middle of the Teaching3 script, right after
				// its schedule entry is added. Commands after this point run while the status
				// already names the next step.
				this.commands.Add(new NBCommandSetNewbieStatusID("Teaching4"));
				this.commands.Add(new NBCommandPromptFocus2(true, 1, false, transform, 0));
			
				// C001 is looked up again before each SetActiveGObj call, and every command gets
				// the transform returned at build time.
				transform = Game.NewbieCommand.GetItemTransformFromUI<UISkill>(Game.UI.Get<UISkill>(), "C001", true);
				this.commands.Add(new NBCommandSetActiveGObj(true, false, transform));
				this.commands.Add(new NBCommandDialogue(false, true, true, 2010));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));
				transform = Game.NewbieCommand.GetItemTransformFromUI<UISkill>(Game.UI.Get<UISkill>(), "C001", true);
				this.commands.Add(new NBCommandSetActiveGObj(true, true, transform));
			
				transform = Game.NewbieCommand.GetItemTransformFromUI<UISkill>(Game.UI.Get<UISkill>(), "BtnLearn", true);
				this.commands.Add(new NBCommandSetActiveGObj(true, false, transform));
				transform = Game.NewbieCommand.GetItemTransformFromUI<UISkill>(Game.UI.Get<UISkill>(), "BtnLevelUp", true);
				this.commands.Add(new NBCommandPromptFocus2(false, 1, true, transform, 0));
				this.commands.Add(new NBCommandPromptFocus2(true, 1, false, transform, 0));
			
				transform = Game.NewbieCommand.GetItemTransformFromUI<UISkill>(Game.UI.Get<UISkill>(), "C001", true);
				this.commands.Add(new NBCommandSetActiveGObj(true, false, transform));
				this.commands.Add(new NBCommandDialogue(false, true, true, 2033));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));
				transform = Game.NewbieCommand.GetItemTransformFromUI<UISkill>(Game.UI.Get<UISkill>(), "C001", true);
				this.commands.Add(new NBCommandSetActiveGObj(true, true, transform));
				
				transform = Game.NewbieCommand.GetItemTransformFromUI<UISkill>(Game.UI.Get<UISkill>(), "ScrollView", true);
				// The scroll view is set before the SkillBase entries are searched. The search
				// looks for m_iIndex 8, and dragging is switched off on the match before it is
				// focused.
				this.commands.Add(new NBCommandSetScrollView(transform, -9.0f));
				List<Transform> ts1 = Game.NewbieCommand.GetItemsTransformFromUI<UISkill>(Game.UI.Get<UISkill>(), "SkillBase", true);
				for(int i=0; i<ts1.Count; i++)
				{
					transform = ts1[i];
					SkillBaseImage skillBaseImage = transform.GetComponent<SkillBaseImage>();
					if(skillBaseImage != null && skillBaseImage.m_iIndex == 8)
					{
						this.commands.Add(new NBCommandSwitchDrag(false, transform));
						this.commands.Add(new NBCommandPromptFocus2(false, 1, true, transform, 1));
						break;
					}
				}
				this.commands.Add(new NBCommandShowScreenBackground(true));
				this.commands.Add(new NBCommandSwitchBtnSkip(true, false, string.Empty));
				this.commands.Add(new NBCommandTimeDelay(1f));
				this.commands.Add(new NBCommandSwitchBtnSkip(true, true, m_strID));
				transform = Game.NewbieCommand.GetItemTransformFromUI<UISkill>(Game.UI.Get<UISkill>(), "BtnLevelUp", true);
				this.commands.Add(new NBCommandSetActiveGObj(true, false, transform));
				this.commands.Add(new NBCommandShowScreenBackground(false));
			
				transform = Game.NewbieCommand.GetItemTransformFromUI<UISkill>(Game.UI.Get<UISkill>(), "BtnLearn", true);
				this.commands.Add(new NBCommandPromptFocus2(false, 1, true, transform, 0));
				this.commands.Add(new NBCommandPromptFocus2(true, 1, false, transform, 0));
			
				transform = Game.NewbieCommand.GetItemTransformFromUI<UISkill>(Game.UI.Get<UISkill>(), "C001", true);
				this.commands.Add(new NBCommandSetActiveGObj(true, false, transform));
				this.commands.Add(new NBCommandDialogue(false, true, true, 2011));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));
				transform = Game.NewbieCommand.GetItemTransformFromUI<UISkill>(Game.UI.Get<UISkill>(), "C001", true);
				this.commands.Add(new NBCommandSetActiveGObj(true, true, transform));
			
				transform = Game.NewbieCommand.GetItemTransformFromUI<UISkill>(Game.UI.Get<UISkill>(), "BtnReturn", true);
				this.commands.Add(new NBCommandPromptFocus2(false, 1, true, transform, 2));
				this.commands.Add(new NBCommandSwitchBtnSkip(true, false, string.Empty));
				this.commands.Add(new NBCommandPromptFocus2(true, 1, false, transform, 0));
				// Teaching3 ends by starting Teaching4 through a command.
				this.commands.Add(new NBCommandPlayNewbie("Teaching4"));
				break;
			}
			
			case "Teaching4":
			{
				this.commands.Add(new NBCommandSetNewbieStatusID(m_strID));
				this.commands.Add(new NBCommandDialogue(false, true, true, 2012));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));
				this.commands.Add(new NBCommandShowScreenBackground(true));
			
				Transform transform = Game.NewbieCommand.GetItemTransformFromUI<UIMap>(Game.UI.Get<UIMap>(), "Drag", true);
				// The map drag offset used here, (-400, -266, 0), also appears in Teaching7 and
				// Teaching9.
				this.commands.Add(new NBCommandDragScrollView(transform, new Vector3(-400, -266, 0), 1.0f));
				this.commands.Add(new NBCommandShowScreenBackground(false));

				// Picks the first BtnMap whose BuildIndex has m_iIndex 1, then below the first
				// BtnLevel whose BtnLevelData has m_iIndex 0. An entry that is not found simply
				// adds no commands.
				List<Transform> buildts = Game.NewbieCommand.GetItemsTransformFromUI<UIMap>(Game.UI.Get<UIMap>(), "BtnMap", true);
				for(int i=0; i<buildts.Count; i++)
				{
					transform = buildts[i];
					BuildIndex buildIndex = transform.GetComponent<BuildIndex>();
					if(buildIndex != null && buildIndex.m_iIndex == 1)
					{
						this.commands.Add(new NBCommandSwitchDrag(false, transform));
						this.commands.Add(new NBCommandPromptFocus2(false, 2, true, transform, 0));
						break;
					}
				}
				
				List<Transform> levelts = Game.NewbieCommand.GetItemsTransformFromUI<UIStage>(Game.UI.Get<UIStage>(), "BtnLevel", true);
				for(int i=0; i<levelts.Count; i++)
				{
					transform = levelts[i];
					BtnLevelData btnLevelData = transform.GetComponent<BtnLevelData>();
					if(btnLevelData != null && btnLevelData.m_iIndex == 0)
					{
						this.commands.Add(new NBCommandSwitchDrag(false, transform));
						this.commands.Add(new NBCommandPromptFocus2(false, 2, true, transform, 0));
						break;
					}
				}

				transform = Game.NewbieCommand.GetItemTransformFromUI<UIStage>(Game.UI.Get<UIStage>(), "BtnGo", true);
				this.commands.Add(new NBCommandPromptFocus2(false, 2, true, transform, 0));
				this.commands.Add(new NBCommandPromptFocus2(true, 1, false, transform, 0));
				// Teaching4 continues through m_strNextID.
				m_strNextID = "Teaching5";
				break;
			}

			case "Teaching5":
			{
				this.commands.Add(new NBCommandSetNewbieStatusID(m_strID));
				this.commands.Add(new NBCommandDialogue(false, true, true, 2013));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));
				this.commands.Add(new NBCommandShowScreenBackground(true));
			
				Transform transform = Game.NewbieCommand.GetItemTransformFromUI<UIMap>(Game.UI.Get<UIMap>(), "Drag", true);
				this.commands.Add(new NBCommandDragScrollView(transform, new Vector3(467, 120, 0), 1.0f));
				this.commands.Add(new NBCommandShowScreenBackground(false));

				List<Transform> buildts = Game.NewbieCommand.GetItemsTransformFromUI<UIMap>(Game.UI.Get<UIMap>(), "BtnMap", true);
				for(int i=0; i<buildts.Count; i++)
				{
					transform = buildts[i];
					BuildIndex buildIndex = transform.GetComponent<BuildIndex>();
					if(buildIndex != null && buildIndex.m_iIndex == 4)
					{
						this.commands.Add(new NBCommandSwitchDrag(false, transform));
						this.commands.Add(new NBCommandPromptFocus2(false, 2, true, transform, 0));
						break;
					}
				}

				transform = Game.NewbieCommand.GetItemTransformFromUI<UISystem>(Game.UI.Get<UISystem>(), "BtnOk", true);
				this.commands.Add(new NBCommandPromptFocus2(false, 2, true, transform, 0));
				// No m_strNextID is set and no PlayNewbie command is added, so Teaching5 ends
				// here.
				break;
			}

			case "Teaching6":
			{
				// The schedule entry for Teaching5 and the status change to Teaching7 are the
				// first two commands. They run before any dialogue of this step.
				this.commands.Add(new NBCommandAddNewbieSchedule("Teaching5"));
				this.commands.Add(new NBCommandSetNewbieStatusID("Teaching7"));
			
				this.commands.Add(new NBCommandSwitchBtnSkip(true, true, m_strID));
				this.commands.Add(new NBCommandDialogue(false, true, true, 2014));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));
			
				Transform transform = Game.NewbieCommand.GetItemTransformFromUI<UIBuilding>(Game.UI.Get<UIBuilding>(), "ScrollView", true);
				this.commands.Add(new NBCommandSetScrollView(transform, -8.0f));
				List<Transform> ts0 = Game.NewbieCommand.GetItemsTransformFromUI<UIBuilding>(Game.UI.Get<UIBuilding>(), "BuildingItemBase", true);
				for(int i=0; i<ts0.Count; i++)
				{
					transform = ts0[i];
					BuildingData buildingData = transform.GetComponent<BuildingData>();
					if(buildingData != null && buildingData.m_iIndex == 8)
					{
						// Dragging is switched off around the focus on building item 8 and
						// switched back on after it.
						this.commands.Add(new NBCommandSwitchDrag(false, transform));
						this.commands.Add(new NBCommandPromptFocus2(false, 1, true, transform, 0));
						this.commands.Add(new NBCommandSwitchDrag(true, transform));
						break;
					}
				}
			
				transform = Game.NewbieCommand.GetItemTransformFromUI<UIBuilding>(Game.UI.Get<UIBuilding>(), "BtnLevelUp", true);
				this.commands.Add(new NBCommandSetActiveGObj(true, false, transform));
				transform = Game.NewbieCommand.GetItemTransformFromUI<UIBuilding>(Game.UI.Get<UIBuilding>(), "BtnBuild", true);
				this.commands.Add(new NBCommandPromptFocus2(false, 1, true, transform, 0));

				this.commands.Add(new NBCommandSwitchBtnSkip(true, false, string.Empty));
				this.commands.Add(new NBCommandTimeDelay(1f));
				// Each of these blocks turns the skip button's first state off, waits 1 second,
				// runs NBCommandUIEffectDelay, and then turns it back on with this step's ID.
				this.commands.Add(new NBCommandUIEffectDelay());
				this.commands.Add(new NBCommandSwitchBtnSkip(true, true, m_strID));
				this.commands.Add(new NBCommandDialogue(false, true, true, 2015));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));
			
				transform = Game.NewbieCommand.GetItemTransformFromUI<UIBuilding>(Game.UI.Get<UIBuilding>(), "BtnBuild", true);
				this.commands.Add(new NBCommandSetActiveGObj(true, false, transform));
				transform = Game.NewbieCommand.GetItemTransformFromUI<UIBuilding>(Game.UI.Get<UIBuilding>(), "BtnLevelUp", true);
				this.commands.Add(new NBCommandPromptFocus2(false, 1, true, transform, 0));

				this.commands.Add(new NBCommandSwitchBtnSkip(true, false, string.Empty));
				this.commands.Add(new NBCommandTimeDelay(1f));
				this.commands.Add(new NBCommandUIEffectDelay());
				this.commands.Add(new NBCommandSwitchBtnSkip(true, true, m_strID));
				this.commands.Add(new NBCommandPromptFocus2(true, 1, false, transform, 0));
				this.commands.Add(new NBCommandDialogue(false, true, true, 2016));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));
				
				transform = Game.NewbieCommand.GetItemTransformFromUI<UIBuilding>(Game.UI.Get<UIBuilding>(), "BtnReturn", true);
				this.commands.Add(new NBCommandPromptFocus2(false, 1, true, transform, 2));
				this.commands.Add(new NBCommandPromptFocus2(true, 1, false, transform, 0));
				this.commands.Add(new NBCommandSwitchBtnSkip(true, false, string.Empty));
				break;
			}
			
			case "Teaching7":
			{
				this.commands.Add(new NBCommandSetNewbieStatusID(m_strID));
				this.commands.Add(new NBCommandShowScreenBackground(true));
			
				Transform transform = Game.NewbieCommand.GetItemTransformFromUI<UIMap>(Game.UI.Get<UIMap>(), "Drag", true);
				this.commands.Add(new NBCommandDragScrollView(transform, new Vector3(-400, -266, 0), 1.0f));
				this.commands.Add(new NBCommandShowScreenBackground(false));

				List<Transform> buildts = Game.NewbieCommand.GetItemsTransformFromUI<UIMap>(Game.UI.Get<UIMap>(), "BtnMap", true);
				for(int i=0; i<buildts.Count; i++)
				{
					transform = buildts[i];
					BuildIndex buildIndex = transform.GetComponent<BuildIndex>();
					if(buildIndex != null && buildIndex.m_iIndex == 1)
					{
						this.commands.Add(new NBCommandSwitchDrag(false, transform));
						this.commands.Add(new NBCommandPromptFocus2(false, 2, true, transform, 0));
						break;
					}
				}
				
				List<Transform> levelts = Game.NewbieCommand.GetItemsTransformFromUI<UIStage>(Game.UI.Get<UIStage>(), "BtnLevel", true);
				for(int i=0; i<levelts.Count; i++)
				{
					transform = levelts[i];
					BtnLevelData btnLevelData = transform.GetComponent<BtnLevelData>();
					// Same as Teaching4 except that the level button searched for has m_iIndex 1
					// and its focus is passed 1 as the second argument instead of 2.
					if(btnLevelData != null && btnLevelData.m_iIndex == 1)
					{
						this.commands.Add(new NBCommandSwitchDrag(false, transform));
						this.commands.Add(new NBCommandPromptFocus2(false, 1, true, transform, 0));
						break;
					}
				}

				transform = Game.NewbieCommand.GetItemTransformFromUI<UIStage>(Game.UI.Get<UIStage>(), "BtnGo", true);
				this.commands.Add(new NBCommandPromptFocus2(false, 2, true, transform, 0));
				this.commands.Add(new NBCommandPromptFocus2(true, 1, false, transform, 0));
				// Teaching7 continues through m_strNextID.
				m_strNextID = "Teaching8";
				break;
			}
			
			case "Teaching8":
			{
				UIWeapon uiWeapon = null;
				// UIWeapon is not fetched through Game.UI here. It is found by scanning the
				// objects tagged cForm for one named cFormWeapon, and the first match wins.
				GameObject[] objs = GameObject.FindGameObjectsWithTag("cForm");
				for(int i=0; i<objs.Length; i++)
				{
					if(objs[i].name.Equals("cFormWeapon"))
					{
						uiWeapon = objs[i].GetComponent<UIWeapon>();
						break;
					}
				}

				// Without the weapon UI the case logs an error and stops before adding anything,
				// so the list stays empty and Play does nothing.
				if(uiWeapon == null)
				{
					Debug.LogError("Error.沒有武器介面。");
					break;
				}

				this.commands.Add(new NBCommandSetNewbieStatusID(m_strID));
				this.commands.Add(new NBCommandDialogue(false, true, true, 2017));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));
			
				Transform transform = Game.NewbieCommand.GetItemTransformFromUI<UICity>(Game.UI.Get<UICity>(), "BtnWeapon", true);
				this.commands.Add(new NBCommandPromptFocus2(false, 1, true, transform, 0));
				this.commands.Add(new NBCommandSwitchBtnSkip(true, true, m_strID));
				this.commands.Add(new NBCommandPromptFocus2(true, 1, false, transform, 0));
			
				this.commands.Add(new NBCommandDialogue(false, true, true, 2018));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));
				// The enhance and return buttons come from the UIWeapon instance found above, not
				// from a name lookup.
				transform = uiWeapon.GetEnhanceButton();
				this.commands.Add(new NBCommandPromptFocus2(false, 1, true, transform, 0));
				this.commands.Add(new NBCommandAddNewbieSchedule(m_strID));
				this.commands.Add(new NBCommandSetNewbieStatusID("Teaching9"));

				// Here the skip switch is given string.Empty, while the Teaching6 blocks pass
				// false with an empty string. The call after the delay restores this step's ID.
				this.commands.Add(new NBCommandSwitchBtnSkip(true, true, string.Empty));
				this.commands.Add(new NBCommandTimeDelay(1f));
				this.commands.Add(new NBCommandUIEffectDelay());
				this.commands.Add(new NBCommandSwitchBtnSkip(true, true, m_strID));
				this.commands.Add(new NBCommandPromptFocus2(true, 1, false, transform, 0));

				this.commands.Add(new NBCommandDialogue(false, true, true, 2019));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));
				transform = uiWeapon.GetReturnButton();
				this.commands.Add(new NBCommandPromptFocus2(false, 1, true, transform, 2));
				this.commands.Add(new NBCommandPromptFocus2(true, 1, false, transform, 0));
				this.commands.Add(new NBCommandSwitchBtnSkip(true, false, string.Empty));
				// Teaching8 ends by starting Teaching9 through a command.
				this.commands.Add(new NBCommandPlayNewbie("Teaching9"));
				break;
			}
			
			case "Teaching9":
			{
				this.commands.Add(new NBCommandSetNewbieStatusID(m_strID));
				this.commands.Add(new NBCommandShowScreenBackground(true));
			
				Transform transform = Game.NewbieCommand.GetItemTransformFromUI<UIMap>(Game.UI.Get<UIMap>(), "Drag", true);
				this.commands.Add(new NBCommandDragScrollView(transform, new Vector3(-400, -266, 0), 1.0f));
				this.commands.Add(new NBCommandShowScreenBackground(false));
				
				// Order matters here: the schedule entry for this step is added, then the status
				// ID is cleared, then a second schedule entry is added with the ID plus "_end",
				// which gives "Teaching9_end".
				this.commands.Add(new NBCommandAddNewbieSchedule(m_strID));
				this.commands.Add(new NBCommandSetNewbieStatusID(string.Empty));
				this.commands.Add(new NBCommandAddNewbieSchedule(m_strID + "_end"));
				break;
			}
			
			case "Teaching10":
			{
				// This case adds no commands. Its only effect is to clear m_strPlayNewbie while
				// the node is built, so Play and Skip do nothing.
				OBRERIX.CW.PlayerStatus.m_Instance.m_strPlayNewbie = string.Empty;
				break;
			}

			case "Teaching1000":
			{
				this.commands.Add(new NBCommandSwitchBtnSkip(true, true, m_strID));
				this.commands.Add(new NBCommandDialogue(false, true, true, 2020));

				// The result is compared with -1 below. When it is -1, the case stops with only
				// the first two commands in the list.
				int ibackpackNewItemIndex = OBRERIX.CW.PlayerStatus.m_Instance.CheckBackpackIndex(101);
				if(ibackpackNewItemIndex == -1)
					break;

				List<Transform> ts2 = Game.NewbieCommand.GetItemsTransformFromUI<UIBackpack>(Game.UI.Get<UIBackpack>(), "ItemBackgroud", true);
				for(int i=0; i<ts2.Count; i++)
				{
					Transform transform = ts2[i];
					RowData rowData = transform.GetComponent<RowData>();
					// The row whose m_iBackpack equals the index returned above is the one
					// focused. If no row matches, no focus command is added.
					if(rowData != null && rowData.m_iBackpack == ibackpackNewItemIndex)
					{
						this.commands.Add(new NBCommandPromptFocus2(true, 3, true, transform, 0));
						break;
					}
				}
				
				this.commands.Add(new NBCommandDialogue(false, true, true, 2021));
				this.commands.Add(new NBCommandDialogue(false, false, false, 0));
			
				Transform transform2 = Game.NewbieCommand.GetItemTransformFromUI<UIBackpack>(Game.UI.Get<UIBackpack>(), "ItemEquip1", true);
				this.commands.Add(new NBCommandPromptFocus2(true, 1, true, transform2, 0));
				this.commands.Add(new NBCommandTimeDelay(1f));

				this.commands.Add(new NBCommandDialogue(false, true, true, 2022));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));
				this.commands.Add(new NBCommandPromptFocus2(true, 1, false, transform2, 0));
				this.commands.Add(new NBCommandSwitchBtnSkip(true, false, string.Empty));
				break;
			}
			
			case "Teaching1001":
			{
				this.commands.Add(new NBCommandSwitchBtnSkip(true, true, m_strID));
				this.commands.Add(new NBCommandDialogue(false, true, true, 2023));

				// Same flow as Teaching1000, but it checks the equip pack with 601 and searches
				// the UIEquip rows.
				int iequippackNewItemIndex = OBRERIX.CW.PlayerStatus.m_Instance.CheckEquippackIndex(601);
				if(iequippackNewItemIndex == -1)
					break;

				List<Transform> ts2 = Game.NewbieCommand.GetItemsTransformFromUI<UIEquip>(Game.UI.Get<UIEquip>(), "ItemBackgroud", true);
				for(int i=0; i<ts2.Count; i++)
				{
					Transform transform = ts2[i];
					RowData rowData = transform.GetComponent<RowData>();
					if(rowData != null && rowData.m_iBackpack == iequippackNewItemIndex)
					{
						this.commands.Add(new NBCommandPromptFocus2(true, 3, true, transform, 0));
						break;
					}
				}
				
				this.commands.Add(new NBCommandDialogue(false, true, true, 2024));
				this.commands.Add(new NBCommandDialogue(false, false, false, 0));
			
				Transform transform2 = Game.NewbieCommand.GetItemTransformFromUI<UIEquip>(Game.UI.Get<UIEquip>(), "ItemEquip1", true);
				this.commands.Add(new NBCommandPromptFocus2(true, 1, true, transform2, 0));
				this.commands.Add(new NBCommandTimeDelay(1f));

				this.commands.Add(new NBCommandDialogue(false, true, true, 2025));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));
				this.commands.Add(new NBCommandPromptFocus2(true, 1, false, transform2, 0));
				this.commands.Add(new NBCommandSwitchBtnSkip(true, false, string.Empty));
				break;
			}
			
			case "Teaching1002":
			{
				// The step starts with a 3.5 second delay, before the stage tip is shown.
				this.commands.Add(new NBCommandTimeDelay(3.5f));
				this.commands.Add(new NBCommandSwitchNewbieTipInStage(true, true, 3, 2026));
				
				Transform transform = Game.NewbieCommand.GetItemTransformFromUI<UIControl>(Game.UI.Get<UIControl>(), "PlayerHead", true);
				this.commands.Add(new NBCommandPromptFocus2(false, 2, true, transform, 2));
				this.commands.Add(new NBCommandSwitchBtnSkip(true, true, m_strID));
				this.commands.Add(new NBCommandSwitchNewbieTipInStage(true, false, 0, 0));

				List<Transform> ts2 = Game.NewbieCommand.GetItemsTransformFromUI<UIChangeCharacter>(Game.UI.Get<UIChangeCharacter>(), "BtnCharacter", true);
				for(int i=0; i<ts2.Count; i++)
				{
					transform = ts2[i];
					BtnIndex btnIndex = transform.GetComponent<BtnIndex>();
					// Only the first BtnCharacter whose BtnIndex has m_iIndex 1 is focused, and
					// its focus is passed 3 as the last argument.
					if(btnIndex != null && btnIndex.m_iIndex == 1)
					{
						this.commands.Add(new NBCommandPromptFocus2(false, 2, true, transform, 3));
						break;
					}
				}
				
				transform = Game.NewbieCommand.GetItemTransformFromUI<UIChangeCharacter>(Game.UI.Get<UIChangeCharacter>(), "BtnYes", true);
				this.commands.Add(new NBCommandPromptFocus2(false, 2, true, transform, 0));
				this.commands.Add(new NBCommandPromptFocus2(true, 1, false, transform, 0));
				this.commands.Add(new NBCommandSwitchBtnSkip(true, false, string.Empty));
				break;
			}

			case "Teaching1003":
			{
				this.commands.Add(new NBCommandSwitchBtnSkip(true, true, m_strID));
				this.commands.Add(new NBCommandDialogue(false, true, true, 2030));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));

				List<Transform> ts2 = Game.NewbieCommand.GetItemsTransformFromUI<UIStore>(Game.UI.Get<UIStore>(), "ItemBackgroud", true);
				for(int i=0; i<ts2.Count; i++)
				{
					Transform transform = ts2[i];
					RowData rowData = transform.GetComponent<RowData>();
					// A match needs both m_iRow 0 and m_iIndex 0 on the same RowData.
					if(rowData != null && rowData.m_iRow == 0 && rowData.m_iIndex == 0)
					{
						this.commands.Add(new NBCommandPromptFocus2(false, 3, true, transform, 0));
						break;
					}
				}

				Transform transform2 = Game.NewbieCommand.GetItemTransformFromUI<UIStore>(Game.UI.Get<UIStore>(), "BtnOK", true);
				this.commands.Add(new NBCommandPromptFocus2(false, 2, true, transform2, 0));
				this.commands.Add(new NBCommandDialogue(false, true, true, 2031));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));

				List<Transform> ts1 = Game.NewbieCommand.GetItemsTransformFromUI<UIStore>(Game.UI.Get<UIStore>(), "SelectItemBase", true);
				for(int i=0; i<ts1.Count; i++)
				{
					// transform2 is reused. After this loop it holds the matching SelectItemBase,
					// or the last entry checked if none matches, or still BtnOK if the list is
					// empty. The final PromptFocus2 below receives whichever of these it holds.
					transform2 = ts1[i];
					ImageData imageData = transform2.GetComponent<ImageData>();
					if(imageData != null && imageData.m_iIndex == 0)
					{
						this.commands.Add(new NBCommandPromptFocus2(false, 3, true, transform2, 0));
						break;
					}
				}
				
				this.commands.Add(new NBCommandDialogue(false, true, true, 2032));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));
				this.commands.Add(new NBCommandPromptFocus2(true, 1, false, transform2, 0));
				this.commands.Add(new NBCommandSwitchBtnSkip(true, false, string.Empty));
				break;
			}
			
			case "Teaching1004":
			{
				this.commands.Add(new NBCommandSwitchBtnSkip(true, true, m_strID));
				this.commands.Add(new NBCommandDialogue(false, true, true, 2034));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));

				List<Transform> ts2 = Game.NewbieCommand.GetItemsTransformFromUI<UISell>(Game.UI.Get<UISell>(), "ItemBackgroud", true);
				for(int i=0; i<ts2.Count; i++)
				{
					Transform transform = ts2[i];
					RowData rowData = transform.GetComponent<RowData>();
					// The first row with m_iBackpack 0 is focused. transform2 is then reused in
					// the same way as in Teaching1003, so the last PromptFocus2 gets the
					// SelectItemBase match, the last entry checked, or BtnOK.
					if(rowData != null && rowData.m_iBackpack == 0)
					{
						this.commands.Add(new NBCommandPromptFocus2(false, 3, true, transform, 0));
						break;
					}
				}

				Transform transform2 = Game.NewbieCommand.GetItemTransformFromUI<UISell>(Game.UI.Get<UISell>(), "BtnOK", true);
				this.commands.Add(new NBCommandPromptFocus2(false, 2, true, transform2, 0));
				this.commands.Add(new NBCommandDialogue(false, true, true, 2035));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));

				List<Transform> ts1 = Game.NewbieCommand.GetItemsTransformFromUI<UISell>(Game.UI.Get<UISell>(), "SelectItemBase", true);
				for(int i=0; i<ts1.Count; i++)
				{
					transform2 = ts1[i];
					ImageData imageData = transform2.GetComponent<ImageData>();
					if(imageData != null && imageData.m_iIndex == 0)
					{
						this.commands.Add(new NBCommandPromptFocus2(false, 3, true, transform2, 0));
						break;
					}
				}

				this.commands.Add(new NBCommandDialogue(false, true, true, 2036));
				this.commands.Add(new NBCommandDialogue(true, false, false, 0));
				this.commands.Add(new NBCommandPromptFocus2(true, 1, false, transform2, 0));
				this.commands.Add(new NBCommandSwitchBtnSkip(true, false, string.Empty));
				break;
			}

			case "Teaching1005":
			{
				// Like Teaching1, this sets the character while the node is built, then loads
				// stage 501 with ST501. Teaching1006 does the same with C004, 502 and ST502.
				OBRERIX.CW.PlayerStatus.m_Instance.m_strUseCharID = "C003";
				this.commands.Add(new NBCommandSetNewbieStatusID(m_strID));
				this.commands.Add(new NBCommandLoadNewbieStage(0, 501, "ST501"));
				// Set to empty explicitly, so no step follows through m_strNextID.
				m_strNextID = string.Empty;
				break;
			}

			case "Teaching1006":
			{
				OBRERIX.CW.PlayerStatus.m_Instance.m_strUseCharID = "C004";
				this.commands.Add(new NBCommandSetNewbieStatusID(m_strID));
				this.commands.Add(new NBCommandLoadNewbieStage(0, 502, "ST502"));
				m_strNextID = string.Empty;
				break;
			}

			case "Teaching1007":
			{
				this.commands.Add(new NBCommandSetNewbieStatusID(m_strID));
				
				// The map is dragged only when m_iMapBuildingID is 0. Otherwise the list goes
				// straight from the status command to the building search.
				if(OBRERIX.CW.PlayerStatus.m_Instance.m_iMapBuildingID == 0)
				{
					this.commands.Add(new NBCommandShowScreenBackground(true));
					Transform transform = Game.NewbieCommand.GetItemTransformFromUI<UIMap>(Game.UI.Get<UIMap>(), "Drag", true);
					this.commands.Add(new NBCommandDragScrollView(transform, new Vector3(475, -376, 0), 1.0f));
					this.commands.Add(new NBCommandShowScreenBackground(false));
				}
				
				List<Transform> buildts = Game.NewbieCommand.GetItemsTransformFromUI<UIMap>(Game.UI.Get<UIMap>(), "BtnMap", true);
				for(int i=0; i<buildts.Count; i++)
				{
					Transform transform = buildts[i];
					BuildIndex buildIndex = transform.GetComponent<BuildIndex>();
					if(buildIndex != null && buildIndex.m_iIndex == 5)
					{
						this.commands.Add(new NBCommandSwitchDrag(false, transform));
						this.commands.Add(new NBCommandPromptFocus2(false, 2, true, transform, 0));
						break;
					}
				}

				Transform transform2 = Game.NewbieCommand.GetItemTransformFromUI<UISystem>(Game.UI.Get<UISystem>(), "BtnOk", true);
				this.commands.Add(new NBCommandPromptFocus2(false, 2, true, transform2, 0));

				// The status is cleared before the schedule entry is added, which is the reverse
				// of the order used in Teaching9.
				this.commands.Add(new NBCommandSetNewbieStatusID(string.Empty));
				this.commands.Add(new NBCommandAddNewbieSchedule(m_strID));
				break;
			}
			
			// Leaves the list empty, which makes Play and Skip no-ops for this ID.
			default:
			{
				break;
			}
		}
	}
}
