/*
 * TidDag joins a Tidkanal, giving on/off times, to a DagarGrupp, giving days. It also carries
 * Active, AlwaysActive and UseTkGroups flags plus an arbitrary tag object for a client. The
 * references passed in are stored as references, so changes made through a TidDag show up wherever
 * the same Tidkanal or DagarGrupp is held. TidDagCollection is a plain List<TidDag>.
 */
using System.Collections.Generic;

namespace FlexTime
{
    /// <summary>
    /// Konkret collectionklass för TidDag
    /// </summary>
    public class TidDagCollection : List<TidDag>
    {
        public TidDagCollection()
            : base()
        {

        }
    }

    /// <summary>
    /// Konkret klass
    /// </summary>
    public class TidDag
    {
        private Tidkanal tidkanal;
        private DagarGrupp dagar;
        private bool active;
        private bool alwaysActive;
        private bool useTkGroups;
        private object tag;     // Intern taggning för Client-objektet
        /// <summary>
        /// Leaves both references null, so code reading Tidkanal or Dagar gets null until they are
        /// set. All flags start false.
        /// </summary>
        public TidDag()
        {
            tidkanal = null;
            dagar = null;
        }
        /// <summary>
        /// Builds a fresh empty Tidkanal and a default DagarGrupp, then puts the name on the day
        /// group, whose id stays -2.
        /// </summary>
        public TidDag(string name)
        {
            this.Tidkanal = new Tidkanal();
            this.Dagar = new DagarGrupp();
            this.Dagar.Name = name;
        }
        public TidDag(Tidkanal tidkanal, DagarGrupp dagar)
        {
            this.tidkanal = tidkanal;
            this.dagar = dagar;
        }
        public TidDag(Tidkanal tidkanal, DagarGrupp dagar, object tag)
        {
            this.tidkanal = tidkanal;
            this.dagar = dagar;
            this.tag = tag;
        }
        
        public bool Active
        {
            get { return (active); }
            set { active = value; }
        }
        public bool AlwaysActive
        {
            get { return (alwaysActive); }
            set 
            { 
                alwaysActive = value;
                // Only setting true touches Active. Setting false leaves Active as it was, and
                // Active can still be cleared afterwards on its own.
                if (alwaysActive) // sätt aktiv om given som alltid aktiv
                {
                    active = true;
                }
            }
        }
        public bool UseTkGroups
        {
            get { return (useTkGroups); }
            set { useTkGroups = value; }
        }
        public Tidkanal Tidkanal
        {
            get { return (tidkanal); }
            set { tidkanal = value; }
        }
        public DagarGrupp Dagar
        {
            get { return (dagar); }
            set { dagar = value; }
        }
        public object Tag
        {
            get { return (tag); }
            set { tag = value; }
        }
    }
}
