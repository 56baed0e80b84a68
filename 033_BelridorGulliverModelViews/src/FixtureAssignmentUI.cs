/*
 * Pairs a fixture assignment model view with a numeric Id and lets callers raise change
 * notifications for it through the public OnPropertyChanged.
 */
using System.ComponentModel;

namespace Belridor.Gulliver.ModelViews
{
    public class FixtureAssignmentUI : INotifyPropertyChanged
    {
        public FixtureAssignmentUI(FixtureAssignmentModelView fixtureAssignmentModelView , uint id)
        {
            this.FixtureAssignmentModelView = fixtureAssignmentModelView;
            this.Id = id;
        }

        public FixtureAssignmentModelView FixtureAssignmentModelView { get; private set; }

        /// <summary>
        /// Setting Id raises no notification; callers must call OnPropertyChanged themselves.
        /// </summary>
        public uint Id { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }

}
