/*
 * Loads scripted movie events from XML text assets and plays them one command at a time.
 * MovieEventDataManager reads the asset named after the event ID and turns each child of its root
 * element into a typed command, chosen by the text of that child's first inner node. The commands
 * are wrapped in a MovieEventDataNode. GetMECommandList hands out a copy of that node, and Play,
 * Next and Skip move its m_iNowIndex cursor through the command list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

namespace OBRERIX.CW
{
    public class MovieEventDataNode
    {
        #region -  Vars -
        /// <summary>
        /// Index of the command Play runs next; a value at or past commands.Count makes Play do
        /// nothing.
        /// </summary>
        public int m_iNowIndex = 0;
        /// <summary>
        /// Event ID, which is also the asset name the commands were loaded from.
        /// </summary>
        public string m_sID = string.Empty;

        public List<MECommand> commands = new List<MECommand>();
        #endregion

        public MovieEventDataNode(string sID)
        {
            m_sID = sID;
        }

        /// <summary>
        /// Copies the ID and cursor and fills a new list with the same command entries, so adding
        /// or removing commands on the copy leaves this node's list unchanged.
        /// </summary>
        public MovieEventDataNode NewMovieEvent()
        {
            MovieEventDataNode newDataNode = new MovieEventDataNode(m_sID);
            newDataNode.m_iNowIndex = m_iNowIndex;
            
            foreach (MECommand meData in commands)
            {
                newDataNode.commands.Add(meData);
            }
            
            return newDataNode;
        }

        /// <summary>
        /// Runs only the command at the cursor and does not advance it; the caller moves on with
        /// Next.
        /// </summary>
        public void Play()
        {
            if (m_iNowIndex >= commands.Count)
            {
                return;
            }

            commands[m_iNowIndex].Execute();
        }

        /// <summary>
        /// Advances the cursor before running, so past the last command each call keeps raising the
        /// cursor and runs nothing. Example: with 3 commands, Next from index 2 sets 3 and returns
        /// without executing anything.
        /// </summary>
        public void Next()
        {
            m_iNowIndex++;
            Play();
        }

        /// <summary>
        /// Moves the cursor to the last command without running it. A later Play runs that command,
        /// while Next steps past it and runs nothing. Example: 4 commands give index 3. An empty
        /// list leaves the cursor untouched.
        /// </summary>
        public void Skip() 
        {
            if (commands.Count == 0) 
            {
                return;
            }
            m_iNowIndex = commands.Count - 1; //最後指令
        }
    }


    public class MovieEventDataManager
    {
        #region - Singleton(Begin)
        private static readonly MovieEventDataManager instance = new MovieEventDataManager();
        public MovieEventDataManager()
        {
            m_MovieEventDataNodeList = new List<MovieEventDataNode>();
        }

        public static MovieEventDataManager Singleton
        {
            get
            {
                return instance;
            }
        }
        #endregion

        /// <summary>
        /// Cleared by every GetMECommandList call, so it holds at most the one event just loaded.
        /// </summary>
        private List<MovieEventDataNode> m_MovieEventDataNodeList;

        /// <summary>
        /// Loads assetName + ".xml" from bundleFolder and appends one node to the list. A missing
        /// asset returns without adding anything, which GetMECommandList then reports as null.
        /// </summary>
        private void LoadFile(string bundleFolder, string assetName)
        {
            XmlDocument doc = new XmlDocument();
            // With a null resolver, external entities and DTDs referenced by the XML are not
            // fetched.
            doc.XmlResolver = null;

            Debug.Log("MovieEventXml:" + assetName);

            TextAsset textA = Game.AssetBundle.Load(bundleFolder, assetName + ".xml") as TextAsset;
            if (null == textA)
            {
                return;
            }

            doc.LoadXml(textA.text);

            MovieEventDataNode newDataNode = new MovieEventDataNode(assetName);

            #region -  Command -
            // Each child of the root element is one command. Its first child's text names the
            // command type, and the whole element is passed to the command so it can read its own
            // settings.
            XmlNodeList xmlRootNode = doc.SelectSingleNode("root").ChildNodes;

            foreach (XmlNode xmlnode in xmlRootNode)
            {
                XmlNodeList childNodes = xmlnode.ChildNodes;
                string type = childNodes[0].InnerText;
                switch (type)
                {
                    case "MECommandBlackModeEnter":
                        newDataNode.commands.Add(new MECommandBlackModeEnter(xmlnode));
                        break;
                    case "MECommandBlackModeExit":
                        newDataNode.commands.Add(new MECommandBlackModeExit(xmlnode));
                        break;
                    case "MECommandBlackModeWord":
                        newDataNode.commands.Add(new MECommandBlackModeWord(xmlnode));
                        break;
                    case "MECommandTextureEnter":
                        newDataNode.commands.Add(new MECommandTextureEnter(xmlnode));
                        break;
                    case "MECommandTextureMoveIn":
                        newDataNode.commands.Add(new MECommandTextureMoveIn(xmlnode));
                        break;
                    case "MECommandTextureMoveOut":
                        newDataNode.commands.Add(new MECommandTextureMoveOut(xmlnode));
                        break;
                    case "MECommandDialogueModeEnter":
                        newDataNode.commands.Add(new MECommandDialogueModeEnter(xmlnode));
                        break;
                    case "MECommandDialogueModeExit":
                        // A few command types take no settings and are created without the XML
                        // element.
                        newDataNode.commands.Add(new MECommandDialogueModeExit());
                        break;
                    case "MECommandDialogue":
                        newDataNode.commands.Add(new MECommandDialogue(xmlnode));
                        break;
                    case "MECommandOpenUI":
                        newDataNode.commands.Add(new MECommandOpenUI(xmlnode));
                        break;
                    case "MECommandMusic":
                        newDataNode.commands.Add(new MECommandMusic(xmlnode));
                        break;
                    case "MECommandActorAnim":
                        newDataNode.commands.Add(new MECommandActorAnim(xmlnode));
                        break;
                    case "MECommandTimeDelay":
                        newDataNode.commands.Add(new MECommandTimeDelay(xmlnode));
                        break;
                    case "MECommandActorJoin":
                        newDataNode.commands.Add(new MECommandActorJoin(xmlnode));
                        break;
                    case "MECommandActorLeave":
                        newDataNode.commands.Add(new MECommandActorLeave(xmlnode));
                        break;
                    case "MECommandActorMove":
                        newDataNode.commands.Add(new MECommandActorMove(xmlnode));
                        break;
                    case "MECommandSceneSwitch":
                        newDataNode.commands.Add(new MECommandSceneSwitch(xmlnode));
                        break;
                    case "MECommandCameraSwitch":
                        newDataNode.commands.Add(new MECommandCameraSwitch(xmlnode));
                        break;
                    case "MECommandCameraShake":
                        newDataNode.commands.Add(new MECommandCameraShake(xmlnode));
                        break;
                    case "MECommandCameraFollowSpeed":
                        newDataNode.commands.Add(new MECommandCameraFollowSpeed(xmlnode));
                        break;
                    case "MECommandCameraMarginMode":
                        newDataNode.commands.Add(new MECommandCameraMarginMode(xmlnode));
                        break;
                    case "MECommandCameraTakeHeight":
                        newDataNode.commands.Add(new MECommandCameraTakeHeight(xmlnode));
                        break;
                    case "MECommandCameraZoomIn":
                        newDataNode.commands.Add(new MECommandCameraZoomIn(xmlnode));
                        break;
                    case "MECommandActorSetSkin":
                        newDataNode.commands.Add(new MECommandActorSetSkin(xmlnode));
                        break;
                    case "MECommandActorSetLayer":
                        newDataNode.commands.Add(new MECommandActorSetLayer(xmlnode));
                        break;
                    case "MECommandFxJoin":
                        newDataNode.commands.Add(new MECommandFxJoin(xmlnode));
                        break;
                    case "MECommandFxChange":
                        newDataNode.commands.Add(new MECommandFxChange(xmlnode));
                        break;
                    case "MECommandFxParticleChange":
                        newDataNode.commands.Add(new MECommandFxParticleChange(xmlnode));
                        break;
                    case "MECommandShadowChange":
                        newDataNode.commands.Add(new MECommandShadowChange(xmlnode));
                        break;
                    case "MECommandSkyChange":
                        newDataNode.commands.Add(new MECommandSkyChange(xmlnode));
                        break;
                    case "MECommandActorHitFly":
                        newDataNode.commands.Add(new MECommandActorHitFly(xmlnode));
                        break;
                    case "MECommandActorBindBone":
                        newDataNode.commands.Add(new MECommandActorBindBone(xmlnode));
                        break;
                    case "MECommandSaveMovieID":
                        newDataNode.commands.Add(new MECommandSaveMovieID(xmlnode));
                        break;
                    case "MECommandNextMovieID":
                        newDataNode.commands.Add(new MECommandNextMovieID(xmlnode));
                        break;
                    case "MECommandReplaySkip":
                        newDataNode.commands.Add(new MECommandReplaySkip());
                        break;
                    case "MECommandBackTown":
                        newDataNode.commands.Add(new MECommandBackTown());
                        break;
                    case "MECommandBackStart":
                        newDataNode.commands.Add(new MECommandBackStart());
                        break;
                    // Unrecognised type names are skipped without a log, and the remaining
                    // commands still load in order.
                    default:
                        break;
                }
            }
            #endregion

            m_MovieEventDataNodeList.Add(newDataNode);
        }

        /// <summary>
        /// Reloads the asset on every call instead of reusing earlier results, and returns a copy
        /// whose cursor starts at zero. Returns null when the asset cannot be loaded.
        /// </summary>
        public MovieEventDataNode GetMECommandList(string sID)
        {
            m_MovieEventDataNodeList.Clear();
            LoadFile("MovieEventXml", sID);

            for (int i = 0; i < m_MovieEventDataNodeList.Count; i++)
            {
                if (m_MovieEventDataNodeList[i].m_sID == sID)
                {
                    return m_MovieEventDataNodeList[i].NewMovieEvent();
                }
            }

            return null;
        }
    }
}
