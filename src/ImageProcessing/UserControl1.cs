using System.ComponentModel;
using System.Windows.Forms;

namespace ImageProcessing
{
	/// <summary>
	/// Summary description for UserControl1.
	/// </summary>
	public class UserControl1 : System.Windows.Forms.UserControl
    {
        #region Private Variables
        private System.ComponentModel.Container components = null;
        #endregion

        #region Constructor
		/// <summary>
		/// InitializeComponent only creates the components container, so the control starts empty.
		/// </summary>
		public UserControl1()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
        #endregion

 


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container is disposed only when disposing is true, meaning an explicit Dispose
			// call rather than finalization.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

         


		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
