using UnityEngine;

//==============================
// * Prefix:
// m_	*Member(isntance)
// ap_	@param
// an_	@Animation
// b_bool
// e_E
// i_int
// f_float
// g_static
// s_string
// t_时间 
// u_UI脚本
// r_取数据的名字加R,依照各种不同类型
// p_图型类型,如an_pModel,代表动画名称是图型的Model
//==============================
namespace OBRERIX.CW.UI
{
    /// <summary>
    /// Groups the controls of one building button; nothing here assigns them.
    /// </summary>
    internal class BtnBuildingNode 
    {
        public Control m_BtnMap;
        public Control m_BtnEffect;
        public Control m_NameBase;
        public Control m_LabelBuildName;
        public Control m_BuildingImage;
    }

    public class UIMall : UILayer
    {
    }
}
