/*
 * Builds, under one NGUI root, the object trees of the town screens that the tests drive, and
 * sends them touches. Town makes the root with its camera and city menu. Each other builder hangs
 * its form under that root through Form, fills it with the Node, Hidden, Button, Label, Image,
 * Text and Cell helpers, and adds the screen's component last. An active form runs that
 * component's Awake as it is added, so Awake meets the whole tree. Part finds a built object by
 * name and by which match it is, and Tap and DoubleTap send it NGUI's touch messages.
 */
using System;
using OBRERIX.CW.UI;
using SkeletonData = Spine.SkeletonData;
using Spine.Unity;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Does the engine's part for the town screens: the NGUI root with its camera, and the object
    /// trees of the city menu, the store, the sell screen, the skill screen and the building
    /// screen, named as their AssignControl binds them (shared/screen-names.txt) with the index
    /// components they read.
    /// Screens that open later (Group, dialogs, effects) start hidden as in the scene. Touches go
    /// to the objects the way NGUI's camera sends them.
    /// </summary>
    public static class ScreenTree
    {
        /// <summary>
        /// Hero ids in tab order: the skill and hero change screens give the hero at position i a
        /// tab with index i and this id as its message, so C003 gets index 2.
        /// </summary>
        static readonly string[] Heroes = { "C001", "C002", "C003", "C004" };

        /// <summary>
        /// The town scene's UI: the UIRoot that UIManager looks for, its camera, and the city menu.
        /// </summary>
        public static GameObject Town()
        {
            GameObject root = new GameObject("UI Root");
            root.AddComponent<UIRoot>();
            // NGUI's camera sits under the root beside the forms, with a Camera and a UICamera.
            Node(root, "Camera", typeof(Camera), typeof(UICamera));

            GameObject city = Form(root, "cFormCity");
            GameObject group = Node(city, "Group");
            // The city's buttons share one TweenAlpha on their group rather than one each.
            GameObject buttons = Node(group, "BtnGroup", typeof(TweenAlpha));
            foreach (string name in new[] { "BtnSkill", "BtnPlayer", "BtnWeapon", "BtnAchievement", "BtnMonster" })
            {
                Button(buttons, name);
            }
            Node(buttons, "AchievementPrompt", typeof(UISprite));
            Node(buttons, "MonsterPrompt", typeof(UISprite));
            // Label returns the new label, so LabelMoney becomes a child of MoneyBase, and
            // MoneyBase carries the sprite and the fade.
            Label(Node(group, "MoneyBase", typeof(UISprite), typeof(TweenAlpha)), "LabelMoney");
            Label(Node(group, "IceCicadaBase", typeof(UISprite)), "LabelIceCicada");
            Label(group, "LabelMallMoney");
            // UICity is added after its buttons and labels exist, so its Awake can find them.
            city.AddComponent<UICity>();
            // Returns the root, not the city, because every other builder here takes that root as
            // its parent.
            return root;
        }

        public static UIStore Store(GameObject root)
        {
            return Shop(root, "cFormStore", false).AddComponent<UIStore>();
        }

        public static UISell Sell(GameObject root)
        {
            return Shop(root, "cFormSell", true).AddComponent<UISell>();
        }

        // The store and the sell screen share one layout: tabs, item details, a 5 x 5 grid in a
        // wrap content, the amount dialog, the message box and 8 slots for the picked items.
        static GameObject Shop(GameObject root, string formName, bool sell)
        {
            GameObject form = Form(root, formName);
            // Group is made inactive before its AudioSource is added, so the screen's parts stay
            // asleep until the screen shows the group.
            GameObject group = Hidden(form, "Group", typeof(AudioSource));
            TouchEffect(group);
            for (int i = 0; i < 3; i++)
            {
                // Names count from 1 and indexes from 0, so BtnTab1 carries index 0 and BtnTab3
                // carries index 2.
                Button(group, "BtnTab" + (i + 1)).AddComponent<BtnIndex>().m_iIndex = i;
                Node(group, "BtnTabOn" + (i + 1), typeof(UISprite));
            }
            Node(group, "TypeImage", typeof(UISprite));
            Node(group, "ItemNameBase", typeof(UISprite));
            // The total, the price image and LabelHave exist only on the store, not on the sell
            // screen.
            if (!sell)
            {
                Node(group, "TotalMoneyImage", typeof(UISprite));
                Node(group, "BuyMoneyImage", typeof(UISprite));
                Label(group, "LabelHave");
            }
            foreach (string name in new[] { "LabelName", "LabelTotal", "LabelMoney", "LabelLv", "LabelJob", "LabelNoJob", "LabelNoLv", "LabelComment" })
            {
                Label(group, name);
            }
            // The two screens spell this group differently, as written here. A lookup by name must
            // use the spelling of the screen it searches.
            GameObject accessories = Node(group, sell ? "AccessoriesGroup" : "AccessoriesGruop");
            for (int i = 0; i < 4; i++)
            {
                // All four attribute labels share one name and differ only by their LabelData
                // index, 0 to 3. Part tells them apart with its nth argument.
                Label(accessories, "LabelAttributes").AddComponent<LabelData>().m_iIndex = i;
            }
            GameObject items = Node(group, "ItemGroup");
            Label(items, "LabelType");
            Label(items, "LabelItemComment");
            // The verb sets the names of the action button, its mask and the slot amount labels:
            // BtnBuy, BtnBuyMask and LabelBuyAmount on the store, BtnSell, BtnSellMask and
            // LabelSellAmount on the sell screen.
            string verb = sell ? "Sell" : "Buy";
            Button(group, "Btn" + verb);
            Node(group, "Btn" + verb + "Mask", typeof(UISprite));
            Button(group, "BtnReturn");
            Button(group, "Sprite2");

            GameObject view = Node(group, "ScrollView", typeof(UIPanel), typeof(UIScrollView));
            GameObject wrap = Node(view, "UIWrapContent", typeof(UIWrapContent), typeof(UIScrollWrapBounds));
            for (int row = 0; row < 5; row++)
            {
                // Each of the five rows carries a UIDragScrollView and a BackpackRowData with its
                // row number.
                GameObject line = Node(wrap, "Row", typeof(UIDragScrollView));
                line.AddComponent<BackpackRowData>().m_iIndex = row;
                // Rows are laid out 100 units apart downward, so row 3 sits at y = -300.
                line.transform.localPosition = new Vector3(0f, -100f * row, 0f);
                for (int col = 0; col < 5; col++)
                {
                    // All 25 cells share the name ItemBackgroud. Part(store, "ItemBackgroud")
                    // therefore returns row 0, column 0, the first one built. Cell stamps the row
                    // and column, so the cell in row 1, column 3 gets m_iRow 1 and m_iIndex 3.
                    GameObject cell = Cell(Button(line, "ItemBackgroud"), row, col);
                    cell.AddComponent<UIDragScrollView>();
                    // A cell's child parts carry the same row and column as the cell they sit in.
                    Cell(Node(cell, "SelectBox", typeof(UISprite)), row, col);
                    Cell(Node(cell, "ItemIcon", typeof(UITexture)), row, col);
                    Cell(Node(cell, "SelectImage", typeof(UISprite)), row, col);
                    // Only the sell screen's cells get the worn marker and a count label.
                    if (sell)
                    {
                        Cell(Node(cell, "WearingImage", typeof(UISprite)), row, col);
                        Cell(Label(cell, "LabelCount"), row, col);
                    }
                }
            }
            Node(group, "ScrollBar", typeof(UIScrollBar));

            // The amount dialog is hidden until an item is picked. Its OK, close and step buttons
            // live under it.
            GameObject enter = Hidden(group, "EnterGroup");
            Node(enter, "FocusIcon", typeof(UITexture));
            foreach (string name in new[] { "BtnMin", "BtnLess", "BtnAddAmount", "BtnMax" })
            {
                Button(enter, name);
            }
            // The step and OK buttons' pressed images start hidden.
            foreach (string name in new[] { "BtnMinEffect", "BtnLessEffect", "BtnAddEffect", "BtnMaxEffect", "BtnOKDown" })
            {
                Hidden(enter, name, typeof(UISprite));
            }
            Label(enter, "LabelFocusMoney");
            Label(enter, "LabelAmount");
            Button(enter, "BtnClose");
            Button(enter, "BtnOK");

            // The confirm box starts hidden. Each of its three buttons has a hidden pressed image
            // named after it with "Down" appended.
            GameObject tip = Hidden(group, "TooltipGroup");
            Label(tip, "LabelTip");
            foreach (string name in new[] { "BtnNo", "BtnYes", "BtnYes2" })
            {
                Button(tip, name);
                Hidden(tip, name + "Down", typeof(UISprite));
            }

            // Eight pick slots, numbered 0 to 7. A slot, its icon and its amount label all carry
            // the same index.
            for (int i = 0; i < 8; i++)
            {
                GameObject slot = Button(group, "SelectItemBase");
                slot.AddComponent<ImageData>().m_iIndex = i;
                Node(slot, "SelectItemIcon", typeof(UITexture)).AddComponent<ImageData>().m_iIndex = i;
                Label(slot, "Label" + verb + "Amount").AddComponent<LabelData>().m_iIndex = i;
            }
            return form;
        }

        public static UISkill Skill(GameObject root)
        {
            GameObject form = Form(root, "cFormSkill");
            GameObject group = Hidden(form, "Group", typeof(AudioSource));
            TouchEffect(group);

            // The heroes on stage: Mecanim and Spine on each, the weapon's ball under it.
            Node(group, "Camera", typeof(TweenPosition));
            GameObject stage = Node(group, "CharacterBase", typeof(TweenPosition));
            foreach (string id in Heroes)
            {
                // Each hero node is named by its id and carries an Animator. The Spine animator
                // gets data built from an empty SkeletonData.
                GameObject hero = Node(stage, id, typeof(Animator));
                hero.AddComponent<SkeletonAnimator>().skeletonDataAsset = SkeletonDataAsset.Create(new SkeletonData());
                GameObject weapon = Node(hero, "Weapon");
                Node(weapon, "Ball", typeof(MeshRenderer), typeof(Animation), typeof(BallMove));
                // The weapon node is handed to SkillControl. The ball under it has the renderer,
                // the Animation and the BallMove.
                hero.AddComponent<SkillControl>().m_Weapon = weapon;
            }
            Node(group, "EffectPoint");
            Node(group, "SpeedLineTop", typeof(UISprite), typeof(TweenAlpha));
            Node(group, "SpeedLineBottom", typeof(UISprite), typeof(TweenAlpha));

            // Ten skill rows and ten input-order icons, each part carrying its row index.
            for (int i = 0; i < 10; i++)
            {
                // All ten rows share the name SkillBase and are told apart by their SkillBaseImage
                // index, so Part(skill, "SkillBase", 5) reaches the sixth row. Every part nested
                // in a row carries that row's index.
                GameObject row = Button(group, "SkillBase");
                row.AddComponent<SkillBaseImage>().m_iIndex = i;
                Image(row, "LVMaxImage", i);
                GameObject lv = Image(row, "LvBase", i);
                Text(lv, "LabelLV", i);
                Image(lv, "LvImage", i);
                Text(Image(row, "SkillNameBase", i), "LabelSkillName", i);
                Image(row, "SelectedBox", i);
                Image(row, "NewImage", i);
                Text(Image(row, "MoneyBase", i), "LabelMoney", i);
                // The order icons hang under the group, not under a row, but share the loop's
                // index with the row built just before them.
                Image(group, "Order", i);
            }
            Node(group, "ScrollBar", typeof(UIScrollBar));
            foreach (string name in new[] { "LabelSelectName", "LabelHurt", "LabelMP" })
            {
                Label(group, name);
            }
            Node(group, "MPBackground", typeof(UISprite));
            foreach (string name in new[] { "BtnMagnifier", "BtnLearn", "BtnLevelUp", "BtnLock", "BtnReturn" })
            {
                Button(group, name);
            }
            for (int i = 0; i < Heroes.Length; i++)
            {
                // A tab holds both its position and its hero id.
                BtnIndex tab = Button(group, "BtnTab").AddComponent<BtnIndex>();
                tab.m_iIndex = i;
                tab.m_strMsg = Heroes[i];
                // A tab's closed cover carries only the hero id, not the position.
                Node(group, "BtnTabClose", typeof(UISprite)).AddComponent<BtnIndex>().m_strMsg = Heroes[i];
            }
            // The learn and level-up effects start hidden, so their Animators do not wake until
            // shown.
            Hidden(group, "SkillLearnEffect", typeof(Animator));
            Hidden(group, "SkillLvUpEffect", typeof(Animator));

            // The message box, the skill tip and the hero backdrop all start hidden. The backdrop
            // holds one sprite per hero, named Msg plus the id.
            GameObject message = Hidden(group, "MessageGroup");
            Label(message, "LabelMsg");
            Button(message, "BtnOk");
            Hidden(message, "BtnOkOn", typeof(UISprite));
            GameObject tip = Hidden(group, "SkillTipGroup");
            Label(tip, "LabelSkillTip");
            Button(tip, "SkillTipBase");
            GameObject backdrop = Hidden(group, "MsgCharacterGroup");
            foreach (string id in Heroes)
            {
                Node(backdrop, "Msg" + id, typeof(UISprite));
            }
            return form.AddComponent<UISkill>();
        }

        /// <summary>
        /// The building screen: 14 building rows, the chosen building's picture, level and lock
        /// parts, three material slots, the level-up and build buttons (each with its sound) and
        /// the error and item tips.
        /// </summary>
        public static UIBuilding Building(GameObject root)
        {
            GameObject form = Form(root, "cFormBuild");
            // Group is hidden before any part is built under it.
            GameObject group = Hidden(form, "Group");
            TouchEffect(group);
            // The level-up and build buttons each carry their own AudioSource for their sound.
            Button(group, "BtnLevelUp").AddComponent<AudioSource>();
            Node(group, "BtnLevelUpClose", typeof(UISprite));
            Button(group, "BtnBuild").AddComponent<AudioSource>();
            Button(group, "BtnReturn");
            // On this screen ScrollBar is a UISlider, not the UIScrollBar the other screens use.
            Node(group, "ScrollBar", typeof(UISlider));
            foreach (string name in new[] { "BuildingBase", "BuildingBaseGray", "ConstructionImage" })
            {
                Node(group, name, typeof(UISprite));
            }
            Node(group, "BuildingImageGray", typeof(UITexture));
            Node(group, "BuildingImage", typeof(UITexture));
            Label(group, "LabelName");
            Hidden(group, "LVUpEffect");
            Hidden(group, "CreateEffect");
            for (int i = 0; i < 14; i++)
            {
                // Fourteen rows share the name BuildingItemBase and are told apart by their
                // BuildingData index, 0 to 13.
                GameObject row = Button(group, "BuildingItemBase");
                row.AddComponent<BuildingData>().m_iIndex = i;
                Text(row, "LabelBuildingName", i);
                Image(row, "buildingNameBase", i);
                Image(row, "NewImage", i);
                Image(row, "SelectEffect", i);
            }

            GameObject attributes = Node(group, "AttributesGroup", typeof(UISprite));
            Node(attributes, "LvMaxImage", typeof(UISprite));
            Node(attributes, "AttributesImage", typeof(UISprite));
            foreach (string name in new[] { "LabelMaxLv1", "LabelNowLv", "LabelNextLv", "LabelMaxLv2", "LabelAddItem", "LabelNewAttributes", "LabelOldAttributes" })
            {
                Label(attributes, name);
            }
            GameObject locked = Node(group, "LockGroup");
            Label(locked, "LabelLock");
            Node(locked, "LockBase", typeof(UISprite));
            GameObject materials = Node(group, "MaterialGroup");
            for (int i = 0; i < 3; i++)
            {
                // Three material slots. A slot's MaterialData and its nested labels, icon and
                // select image all carry the slot's index. The first LabelHave found on the screen
                // is slot 0's.
                GameObject slot = Button(materials, "ItemBase");
                slot.AddComponent<MaterialData>().m_iIndex = i;
                Text(slot, "LabelCount", i);
                Node(slot, "ItemIcon", typeof(UITexture)).AddComponent<ImageData>().m_iIndex = i;
                Image(slot, "ItemSelect", i);
                Text(slot, "LabelHave", i);
            }
            Label(materials, "LabelItemName");
            Label(materials, "LabelMoney");

            // Both dialogs sit hidden inside a tooltip group that is itself hidden. For
            // ErrorMessageGroup to be active in the hierarchy, the screen must show both it and
            // TooltipGroup.
            GameObject tip = Hidden(group, "TooltipGroup");
            GameObject error = Hidden(tip, "ErrorMessageGroup");
            Button(error, "BtnOk");
            Hidden(error, "BtnOkDown", typeof(UISprite));
            GameObject itemTip = Hidden(tip, "ItemTipGroup");
            Button(itemTip, "ItemTipBase");
            Label(itemTip, "LabelPlace");
            return form.AddComponent<UIBuilding>();
        }

        /// <summary>
        /// The world map: 16 building buttons under Drag/ScaleGroup (button i stands for
        /// buildings[i], 0 for none), each with its glow, name plate, name and unbuilt image, and
        /// the build effect, cloud sound and achievement parts its Start reaches.
        /// </summary>
        public static UIMap Map(GameObject root, params int[] buildings)
        {
            GameObject form = Form(root, "cFormMap");
            GameObject group = Node(form, "Group");
            // The buttons sit two levels down, under ScaleGroup, which is under the Drag panel
            // carrying the scroll view and the position tween.
            GameObject scale = Node(Node(group, "Drag", typeof(UIPanel), typeof(UIScrollView), typeof(TweenPosition)), "ScaleGroup");
            for (int i = 0; i < 16; i++)
            {
                BuildIndex button = Node(scale, "BtnMap", typeof(UITexture), typeof(BoxCollider)).AddComponent<BuildIndex>();
                button.m_iIndex = i;
                // Buttons take ids from the arguments in order and 0 past their end. Map(root,
                // 100, 200) gives button 0 building 100, button 1 building 200, and buttons 2 to
                // 15 building 0.
                button.m_iBuildingID = i < buildings.Length ? buildings[i] : 0;
                // The glow and the unbuilt image start hidden, and each carries the button's
                // index.
                Hidden(button.gameObject, "BtnEffect", typeof(UITexture)).AddComponent<BtnIndex>().m_iIndex = i;
                Image(button.gameObject, "NameBase", i);
                Text(button.gameObject, "LabelBuildName", i);
                Hidden(button.gameObject, "BuildingImage", typeof(UITexture)).AddComponent<ImageData>().m_iIndex = i;
            }
            Node(group, "BuildingEffect", typeof(UITexture), typeof(AudioSource), typeof(TweenPosition), typeof(TweenAlpha));
            Node(group, "BuildCloud", typeof(AudioSource));
            Hidden(group, "AchievementGroup", typeof(AudioSource));
            return form.AddComponent<UIMap>();
        }

        /// <summary>
        /// A chapter's stage page: the chapter's pictures, arrows and scroll (its end wired to
        /// PlayScrollEnd as in the scene), three stage buttons, the three reward boxes on the
        /// progress bar, the reward tip's five item icons, and the stage intro with its difficulty
        /// button and Go.
        /// </summary>
        public static UIStage Stage(GameObject root)
        {
            GameObject form = Form(root, "cFormStage");
            GameObject group = Hidden(form, "Group");
            TouchEffect(group);
            GameObject zoom = Node(group, "ZoomInGroup");
            foreach (string name in new[] { "ChapterBackground", "ChapterWord", "PlaceImage" })
            {
                Node(zoom, name, typeof(UITexture), typeof(TweenAlpha));
            }
            Node(zoom, "ChapterWordBase", typeof(TweenPosition));
            Button(zoom, "BtnReturn").AddComponent<TweenAlpha>();
            foreach (string name in new[] { "BtnLeft", "BtnRight" })
            {
                Button(zoom, name).AddComponent<TweenPosition>();
                Hidden(zoom, name + "Effect", typeof(UISprite), typeof(TweenAlpha));
            }
            // The scroll object keeps its name as spelled here. Its tween is held so it can be
            // wired once the UIStage exists.
            TweenPosition scroll = Node(group, "ScrollGropu", typeof(AudioSource)).AddComponent<TweenPosition>();
            for (int i = 0; i < 3; i++)
            {
                // The three stage buttons sit under the zoom group, indexed 0 to 2. Their picture,
                // name and pass mark carry the same index.
                GameObject level = Button(zoom, "BtnLevel");
                level.AddComponent<BtnLevelData>().m_iIndex = i;
                level.AddComponent<TweenAlpha>();
                level.AddComponent<TweenPosition>();
                Node(level, "StageImae", typeof(UITexture)).AddComponent<ImageData>().m_iIndex = i;
                Text(level, "LabelName", i);
                Image(level, "PassImage", i);
                Hidden(level, "BtnLevelEffect", typeof(UISprite)).AddComponent<ImageData>().m_iIndex = i;
                // The reward boxes are named BtnBox1 to BtnBox3, one number past the loop index,
                // and each carries its own BtnReward.
                Node(group, "BtnBox" + (i + 1), typeof(UISprite), typeof(BoxCollider), typeof(TweenScale), typeof(BtnReward));
                Hidden(group, "RewardEffect" + (i + 1), typeof(UISprite), typeof(TweenAlpha), typeof(TweenScale));
            }
            Node(group, "ScheduleBar", typeof(UISprite), typeof(TweenAlpha));
            Hidden(group, "CloudGroup");
            Hidden(group, "ProgressGroup", typeof(TweenAlpha));
            Hidden(group, "TooltipChapter");
            GameObject tip = Hidden(group, "TooltipLevel");
            Label(tip, "LabelLevel");
            GameObject reward = Hidden(group, "TooltipReward");
            for (int i = 0; i < 5; i++)
            {
                Node(reward, "ItemIcon", typeof(UITexture)).AddComponent<ImageData>().m_iIndex = i;
            }
            GameObject intro = Hidden(group, "IntroGroup", typeof(TweenPosition));
            foreach (string name in new[] { "LabelStage", "LabelBoss", "LabelProgress" })
            {
                Label(intro, name);
            }
            // The difficulty button's BtnLevelData keeps its default index.
            Button(intro, "BtnDifficulty").AddComponent<BtnLevelData>();
            Button(intro, "BtnGo");
            Hidden(intro, "BtnGoDown", typeof(UISprite));
            UIStage stage = form.AddComponent<UIStage>();
            // Wired after AddComponent because the callback needs the UIStage instance. By then
            // that instance's Awake has already run.
            scroll.AddOnFinished(stage.PlayScrollEnd);
            return stage;
        }

        /// <summary>
        /// The stage's hero change screen: the portrait, name and confirm button, and per hero a button
        /// (shown by Start for an owned hero) with its press effect, level label and lock.
        /// </summary>
        public static UIChangeCharacter ChangeCharacter(GameObject root)
        {
            GameObject form = Form(root, "cFormChangeCharacter");
            GameObject group = Hidden(form, "Group");
            TouchEffect(group);
            Node(group, "HeadImage", typeof(UISprite));
            Node(group, "NameImage", typeof(UISprite));
            Node(group, "CharacterImage", typeof(UITexture));
            Button(group, "BtnYes");
            Hidden(group, "BtnYesDown", typeof(UISprite));
            for (int i = 0; i < Heroes.Length; i++)
            {
                // The hero buttons start hidden. Each holds its position and its hero id.
                GameObject hero = Hidden(group, "BtnCharacter", typeof(UISprite), typeof(BoxCollider));
                BtnIndex index = hero.AddComponent<BtnIndex>();
                index.m_iIndex = i;
                index.m_strMsg = Heroes[i];
                Hidden(group, "BtnEffect", typeof(UISprite)).AddComponent<ImageData>().m_iIndex = i;
                Text(group, "LabelLV", i);
                // The closed cover for each hero carries only the position.
                Node(group, "BtnCharacterClose", typeof(UISprite)).AddComponent<BtnIndex>().m_iIndex = i;
            }
            return form.AddComponent<UIChangeCharacter>();
        }

        /// <summary>
        /// The nth object of that name in the screen's tree (depth first, in build order).
        /// </summary>
        public static GameObject Part(Component screen, string name, int nth = 0)
        {
            // nth is counted down through the whole search, so the nth match is taken in
            // depth-first build order across the screen's tree.
            Transform found = Find(screen.transform, name, ref nth);
            // Fails the test with the missing name when the tree has fewer matches than asked for.
            Assert.True(found != null, name + " is not in " + screen.name);
            return found.gameObject;
        }

        /// <summary>
        /// A tap as NGUI's camera delivers it: only to a shown object whose collider is on, as
        /// press, release, click.
        /// </summary>
        public static void Tap(GameObject go)
        {
            // NGUI touches only objects active in the hierarchy, so a part under any hidden parent
            // fails here.
            Assert.True(go.activeInHierarchy, go.name + " is not shown");
            BoxCollider collider = go.GetComponent<BoxCollider>();
            // An object with no BoxCollider is still let through. Only a collider that is present
            // and turned off stops the tap.
            Assert.True(collider == null || collider.enabled, go.name + " cannot be touched");
            // The press goes down, then up, then the click, in the order NGUI sends them.
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Two quick taps: NGUI sends OnDoubleClick after the second click.
        /// </summary>
        public static void DoubleTap(GameObject go)
        {
            // The screen's click handler runs twice before OnDoubleClick arrives.
            Tap(go);
            Tap(go);
            go.SendMessage("OnDoubleClick", SendMessageOptions.DontRequireReceiver);
        }

        static Transform Find(Transform t, string name, ref int nth)
        {
            // The countdown runs only on a name match, because && skips nth-- otherwise. With nth
            // = 3, the first three matches bring it to 0 and the fourth is returned. The screen's
            // own object is checked first.
            if (t.name == name && nth-- == 0)
            {
                return t;
            }
            // Children are searched in index order, which is the order the builders added them.
            for (int i = 0; i < t.childCount; i++)
            {
                Transform found = Find(t.GetChild(i), name, ref nth);
                if (found != null)
                {
                    return found;
                }
            }
            // Returns null when this subtree holds no further match, and the caller carries on to
            // the next sibling.
            return null;
        }

        static GameObject Form(GameObject root, string name)
        {
            // Every form gets a UIPanel and the "cForm" tag.
            GameObject form = Node(root, name, typeof(UIPanel));
            form.tag = "cForm";
            return form;
        }

        internal static GameObject Node(GameObject parent, string name, params Type[] components)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            foreach (Type type in components)
            {
                // Components are added in the order given. Each one's Awake runs at once only when
                // the whole parent chain is active.
                go.AddComponent(type);
            }
            return go;
        }

        // Hidden in the scene until the screen shows it; made inactive before its parts are added,
        // so their Awake waits for the first showing as in the engine.
        internal static GameObject Hidden(GameObject parent, string name, params Type[] components)
        {
            // Built bare, so nothing can wake before SetActive(false) runs.
            GameObject go = Node(parent, name);
            go.SetActive(false);
            foreach (Type type in components)
            {
                go.AddComponent(type);
            }
            return go;
        }

        static GameObject Label(GameObject parent, string name)
        {
            return Node(parent, name, typeof(UILabel));
        }

        static GameObject Button(GameObject parent, string name)
        {
            // Every button gets a sprite and a BoxCollider, the collider being the part Tap
            // checks.
            return Node(parent, name, typeof(UISprite), typeof(BoxCollider));
        }

        static GameObject Image(GameObject parent, string name, int index)
        {
            GameObject go = Node(parent, name, typeof(UISprite));
            // The ImageData index ties the sprite to its row or slot.
            go.AddComponent<ImageData>().m_iIndex = index;
            return go;
        }

        static GameObject Text(GameObject parent, string name, int index)
        {
            GameObject go = Label(parent, name);
            // The LabelData index ties the label to its row or slot.
            go.AddComponent<LabelData>().m_iIndex = index;
            return go;
        }

        static GameObject Cell(GameObject go, int row, int col)
        {
            // Cell stores the row in m_iRow and the column in m_iIndex.
            RowData data = go.AddComponent<RowData>();
            data.m_iRow = row;
            data.m_iIndex = col;
            return go;
        }

        static void TouchEffect(GameObject group)
        {
            // Every screen that calls this gets a tappable BlackBase and a hidden group holding
            // the two touch effects.
            Button(group, "BlackBase");
            GameObject touch = Hidden(group, "TouchEffectGroup");
            Node(touch, "TouchEffect1", typeof(UISprite), typeof(TweenAlpha));
            Node(touch, "TouchEffect2", typeof(UISprite), typeof(TweenAlpha), typeof(TweenScale));
        }
    }
}
