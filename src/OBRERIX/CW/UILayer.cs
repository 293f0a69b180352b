/*
 * Base for UI forms: on Awake it registers the form with Game.UI, caches its UIPanel, walks the
 * child hierarchy so subclasses can pick out controls by name in AssignControl, then calls
 * InitialData. Subclasses that override Awake must call base.Awake, and any state AssignControl
 * writes into must exist before that call.
 */
using UnityEngine;
using Acme.CW;


namespace OBRERIX.CW
{
    public class UILayer : MonoBehaviour
    {
        private UIPanel panel;
        /// <summary>
        /// Reads and writes the alpha of the UIPanel on this object, so the form needs a UIPanel or
        /// this property fails.
        /// </summary>
        public virtual float Alpha
        {
            get
            {
                return panel.alpha;
            }
            set
            {
                panel.alpha = value;
            }
        }

        protected virtual void Awake()
        {
            Game.UI.Add(this);
            panel = GetComponent<UIPanel>();
            Traversal(transform);
            InitialData();
        }

        /// <summary>
        /// Calls AssignControl on t itself and then decides for each child whether to descend.
        /// </summary>
        void Traversal(Transform t)
        {
            AssignControl(t);
            t.ForEach(x =>
            {
                // A child with its own Widget is handed to AssignWidget and AssignControl, and its
                // children are not walked.
                var widget = x.GetComponent<Widget>();
                //如果元件為空

                if (widget == null)
                {
                    //如果物件名稱為Decoration，則跳過他的子物件不遍歷
                    if (x.name.Equals("Decoration"))
                    {
                        return;
                    }
                    else
                    {
                        //如果物件名稱為Sprite、Label、Texture，則代表這些物件有可能是裝飾品，所以不進一步遍歷他們的子物件，除非該物件包含子物件且不含Widget元件，故必須以遞回方式遍歷其子物件。
                        if (x.name.Equals("Sprite") || x.name.Equals("Label") || x.name.Equals("Texture"))
                        {
                            // A childless Sprite, Label or Texture is not walked, so AssignControl
                            // is never called for it; one with children is walked, which also
                            // calls AssignControl on it.
                            if (x.childCount != 0)
                            {
                                Traversal(x);
                            }
                        }
                        //否則進一步遍歷子物件
                        else
                        {
                            Traversal(x);
                        }
                    }
                }
                //否則逐一取得各Widget元件的相關參數
                else
                {
                    // Widget children get AssignWidget before AssignControl, so a subclass sees
                    // the widget parameters before wiring the control.
                    AssignWidget(widget);
                    AssignControl(x);
                }
            });
        }

        protected virtual void AssignControl(Transform sender) { }
        protected virtual void AssignWidget(Widget sender) { }
        protected virtual void InitialData() { }
    }
}
