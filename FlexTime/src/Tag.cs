/*
 * Tag pairs a name, fixed at construction, with its own TidDagCollection that starts empty and can
 * be replaced. TagCollection is a List<Tag> that adds nothing beyond the base constructor.
 */
using System.Collections.Generic;

namespace FlexTime
{
    public class TagCollection : List<Tag>
    {
        public TagCollection()
            : base()
        {

        }
    }

    public class Tag
    {
        private string tagName;
        private TidDagCollection tidDagLista;
        public Tag(string tagName)
        {
            this.tagName = tagName;
            tidDagLista = new TidDagCollection();
        }

        public string TagName { get{return tagName;} }
        public TidDagCollection TidDagLista
        {
            get { return(tidDagLista); }
            set { tidDagLista = value; }
        }
    }
}
