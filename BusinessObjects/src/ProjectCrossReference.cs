/*
 * Declares an internal class with a component container field and an empty constructor.
 */
namespace BusinessObjects
{
    internal class ProjectCrossReference
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        private System.ComponentModel.IContainer components = null;

        public ProjectCrossReference()
        {
        }
    }
}
