/*
 * Sets the camera's follow speed, stored as a Vector3, by passing it to
 * RunCommandCameraFollowSpeed on the UIMovieEvent screen when executed.
 */
using UnityEngine;
using System.Xml;
using OBRERIX.CW.UI;
using OBRERIX.CW;

public class MECommandCameraFollowSpeed : MECommand
{
    public Vector3 m_vCameraFollowSpeed = Vector3.zero;

    public MECommandCameraFollowSpeed(Vector3 vCameraFollowSpeed)
    {
        m_vCameraFollowSpeed = vCameraFollowSpeed;
    }

    public MECommandCameraFollowSpeed(XmlNode _XmlNode)
    {
        string sPosition = GetInnerText(_XmlNode, "CameraFollowSpeed", string.Empty);
        // With empty CameraFollowSpeed text, the speed remains Vector3.zero rather than being
        // parsed.
        if (!string.IsNullOrEmpty(sPosition))
        {
            m_vCameraFollowSpeed = StringToVector3(sPosition);
        }
    }

    public override void Execute()
    {

        UIMovieEvent ui = Game.UI.Get<UIMovieEvent>();
        if (null != ui)
        {
            ui.SetMovieEventCommand(this);
            ui.RunCommandCameraFollowSpeed(m_vCameraFollowSpeed);
        }
    }
}
