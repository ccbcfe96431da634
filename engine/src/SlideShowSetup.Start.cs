using System;
using System.Collections;

namespace engine
{
	/// <summary>
	/// SlideShowSetup's Start button.
	/// </summary>
	internal partial class SlideShowSetup
	{
		/// <summary>
		/// Copies the controls into the public fields, marks the form valid and closes it.
		/// </summary>
		private void startButton_Click(object sender, System.EventArgs e)
		{
			this.delay = (float)this.frameTime.Value;
			this.newDelay = (float)this.newImageTime.Value;
			this.showNew = this.newImageEnable.Checked;
			this.showNewInOrder = this.newFrontOfQueue.Checked;
			this.shuffleMode = this.randomOrder.Checked;

			if (this.startTimeLabel.Checked)
				this.startLimit = new DateTime(startDate.Value.Year, startDate.Value.Month, startDate.Value.Day, (int)startHour.Value, (int)startMinute.Value, 0);
			else
				this.startLimit = DateTime.MinValue;

			if (this.stopTimeLabel.Checked)
				this.stopLimit = new DateTime(stopDate.Value.Year, stopDate.Value.Month, stopDate.Value.Day, (int)stopHour.Value, (int)stopMinute.Value, 0);
			else
				this.stopLimit = DateTime.MaxValue;

			ArrayList users = new ArrayList();
			if (this.userLimits.Checked)
			{
				foreach (string name in this.userList.CheckedItems)
					users.Add(name);
			}
			this.userLimit = (string[])users.ToArray(typeof(string));

			this.valid = true;
			this.Close();
		}
	}
}
