/*
 * Encodes an automatic-execution schedule as a three-line string and computes its next run time.
 * The first line is a mode letter, W (weekly), D (daily) or I (interval), and two numbers follow;
 * an empty or malformed value means no schedule. The static GetNextTime and GetDescription read
 * that string. An instance builds radio buttons, labels and combo boxes from a '$'-separated
 * caption string and converts between those controls and the string through Value. CreateControls
 * must run before Value or Combox_IM is used.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace SYRAVIO.VALBETOR.UI.Task
{
	public class AutoExecuteSetting
	{
		/// <summary>
		/// Indexes into m_ComboBoxes. Each schedule mode owns two consecutive boxes, so box i
		/// belongs to radio button i/2+1.
		/// </summary>
		const int Combox_W_W=0;
		const int Combox_W_H=1;
		const int Combox_D_H=2;
		const int Combox_D_M=3;
		const int Combox_I_H=4;
		const int Combox_I_M=5;

		private string[] LabelCaption;
		private string[] RadioCaption;
		private string[] WeekDayCaption; 

		private RadioButton[] m_RadioButtons;
		private ComboBox[] m_ComboBoxes;
		private Label[] m_Label;

		/// <summary>
		/// Returns DateTime.MaxValue when SettingValue is null or empty, does not have exactly
		/// three lines, or has an unknown mode letter.
		/// </summary>
		static public DateTime GetNextTime(DateTime LastExecuteTime,string SettingValue)
		{
			DateTime ResultTime=DateTime.MaxValue;

			if (SettingValue!=null && SettingValue.Length>0)
			{
				string[]Values=SettingValue.Split('\n');
				if (Values.Length==3)
				{
					switch (Values[0])
					{
						case "W":
							// If a full week has passed since the last run, the run is due now.
							if (DateTime.Now.Subtract(LastExecuteTime).Days>=7)
								ResultTime=DateTime.Now;
							else
							{
								int nWeekDay=0;
								// Maps Sunday to Saturday onto 0 to 6, the same order as the
								// weekday index stored from the weekday combo box.
								switch(DateTime.Now.DayOfWeek)
								{
									case DayOfWeek.Sunday:
										nWeekDay=0;
										break;
									case DayOfWeek.Monday:
										nWeekDay=1;
										break;
									case DayOfWeek.Tuesday:
										nWeekDay=2;
										break;
									case DayOfWeek.Wednesday:
										nWeekDay=3;
										break;
									case DayOfWeek.Thursday:
										nWeekDay=4;
										break;
									case DayOfWeek.Friday:
										nWeekDay=5;
										break;
									case DayOfWeek.Saturday:
										nWeekDay=6;
										break;
								}

								int nDestDay=Convert.ToInt32(Values[1]);
								int nDestTime=Convert.ToInt32(Values[2]);
								// The weekly time is a half-hour slot index. For example, 17 gives
								// 17%2*30 = 30 minutes and 17/2 = 8 hours, so 8:30.
								int nDestMinute=nDestTime%2*30;
								nDestTime/=2;
								// Days until the target weekday. For example, target 1 on weekday
								// 5 gives (1+7-5)%7 = 3. Zero means today, which moves to next
								// week if the slot has already passed.
								int nDays=(nDestDay+7-nWeekDay)%7;
								if (nDays==0 && (DateTime.Now.Hour>nDestTime || (DateTime.Now.Hour==nDestTime && DateTime.Now.Minute>nDestMinute)))
									nDays=7;
								DateTime DestDay=DateTime.Now.AddDays(nDays);
								ResultTime=new DateTime(DestDay.Year,DestDay.Month,DestDay.Day,nDestTime,nDestMinute,0);
							}
							break;
						case "D":
							if (DateTime.Now.Subtract(LastExecuteTime).Days>=1)
								ResultTime=DateTime.Now;
							else
							{
								// Values[1] and Values[2] are the hour and minute; if that time
								// today has passed, the run moves to tomorrow.
								ResultTime=new DateTime(DateTime.Now.Year,DateTime.Now.Month,DateTime.Now.Day,Convert.ToInt32(Values[1]),Convert.ToInt32(Values[2]),0);
								if (DateTime.Now>ResultTime)
									ResultTime=ResultTime.AddDays(1);
							}
							break;
						case "I":
							// Adds Values[1] hours and Values[2] minutes to the last run; for
							// example, 8 and 30 give 510 minutes. Unlike the other modes, an
							// overdue run is not mapped to now.
							ResultTime=LastExecuteTime.AddMinutes(Convert.ToInt32(Values[2])+Convert.ToInt32(Values[1])*60);
							break;
					}
				}
			}

			return ResultTime;
		}

		/// <summary>
		/// CaptionString splits on '$' into label, radio and weekday captions, each separated by
		/// '|'. Radio caption 0 describes no schedule. Minutes are not padded, so weekly slot 16
		/// ends in 8:0.
		/// </summary>
		static public string GetDescription(string SettingValue,string CaptionString)
		{
			string[] strCaptions=CaptionString.Split('$');
			string[] RadioCaptions=strCaptions[1].Split('|');
			if (SettingValue!=null && SettingValue.Length>0)
			{
				string[]Values=SettingValue.Split('\n');
				if (Values.Length==3)
				{
					string[]LabelCaptions=strCaptions[0].Split('|');
					switch (Values[0])
					{
						case "W":
							string[]WeekDayCaptions=strCaptions[2].Split('|');
							int nDay=Convert.ToInt32(Values[1]);
							int nTime=Convert.ToInt32(Values[2]);
							int nMinute=nTime%2*30;
							nTime/=2;
							return RadioCaptions[1]+LabelCaptions[0]+WeekDayCaptions[nDay]+nTime.ToString()+":"+nMinute.ToString();
						case "D":
							return RadioCaptions[2]+Values[1]+LabelCaptions[1]+Values[2]+LabelCaptions[2];
						case "I":
							return RadioCaptions[3]+Values[1]+LabelCaptions[3]+Values[2]+LabelCaptions[4];
					}
				}
			}

			return RadioCaptions[0];
		}
		public AutoExecuteSetting(string CaptionString)
		{
			string[] strCaptions=CaptionString.Split('$');

			LabelCaption=strCaptions[0].Split('|');
			RadioCaption=strCaptions[1].Split('|');
			WeekDayCaption=strCaptions[2].Split('|');
	
		}
		/// <summary>
		/// Spaces the radio buttons evenly in rcShow with gap = (height -
		/// count*buttonHeight)/(count+1). For example, a height of 120 with four 24-pixel buttons
		/// gives (120-96)/5 = 4.
		/// </summary>
		public void CreateControls(Control.ControlCollection Controls,Rectangle rcShow)
		{
			m_RadioButtons=new RadioButton[RadioCaption.Length];
	
			int nTopSpace=0;
			for (int i=0;i<m_RadioButtons.Length;i++)
			{
				m_RadioButtons[i]=new RadioButton();
				m_RadioButtons[i].Name="lblStar";
				m_RadioButtons[i].Text=RadioCaption[i];			
				m_RadioButtons[i].Tag=i.ToString();
				m_RadioButtons[i].CheckedChanged+=new EventHandler(radio_CheckedChanged);
				m_RadioButtons[i].Left=rcShow.Left;
				m_RadioButtons[i].Width=98;
				if (i==0)
				{
					nTopSpace=(rcShow.Height-m_RadioButtons.Length*m_RadioButtons[0].Height)/(m_RadioButtons.Length+1);
					m_RadioButtons[i].Top=rcShow.Top+nTopSpace;
				}
				else
					m_RadioButtons[i].Top=m_RadioButtons[i-1].Top+nTopSpace+m_RadioButtons[i-1].Height;
			}
			Controls.AddRange(m_RadioButtons);

			m_Label=new Label[LabelCaption.Length];
			for (int i=0;i<m_Label.Length;i++)
			{
				m_Label[i]=new Label();
				m_Label[i].Text=LabelCaption[i];
				m_Label[i].Name="lblStar";
				// Label i sits on radio (i+3)/2: label 0 on radio 1, labels 1 and 2 on radio 2,
				// labels 3 and 4 on radio 3. Label 0 starts right after the radio, and the others
				// are offset 40 or 100 pixels.
				m_Label[i].Top=m_RadioButtons[(i+3)/2].Top+3;
				m_Label[i].Width=(i==0)?30:16;
				m_Label[i].Left=m_RadioButtons[(i+3)/2].Left+m_RadioButtons[(i+3)/2].Width+((i==0)?0:40+(i+1)%2*60);
			}
			Controls.AddRange(m_Label);
		
			// Two boxes for each radio except radio 0, which has no settings.
			m_ComboBoxes=new ComboBox[(RadioCaption.Length-1)*2];
			for (int i=0;i<m_ComboBoxes.Length;i++)
			{
				m_ComboBoxes[i]=new ComboBox();
				m_ComboBoxes[i].Visible=true;
				m_ComboBoxes[i].DropDownStyle=ComboBoxStyle.DropDownList;
				m_ComboBoxes[i].Top=m_RadioButtons[(i/2)+1].Top;
				// Boxes 0 and 1 are placed after the loop, from label 0, because the weekly row
				// puts its label first.
				if (i>Combox_W_H)
					m_ComboBoxes[i].Left=m_RadioButtons[(i/2)+1].Left+m_RadioButtons[(i/2)+1].Width+i%2*60;
				m_ComboBoxes[i].Width=(i==Combox_W_H)?60:40;
			}
			m_ComboBoxes[Combox_W_W].Left=m_Label[0].Left+m_Label[0].Width; 
			m_ComboBoxes[Combox_W_H].Left=m_ComboBoxes[Combox_W_W].Left+m_ComboBoxes[Combox_W_W].Width+4; 
			Controls.AddRange(m_ComboBoxes);

			m_ComboBoxes[Combox_W_W].Items.AddRange(WeekDayCaption);
			m_ComboBoxes[Combox_W_W].SelectedIndex=1;
			for (int i=0;i<24;i++)
				m_ComboBoxes[Combox_W_H].Items.AddRange(new string[]{i.ToString()+":00",i.ToString()+":30"});
			// Index 17 in the half-hour list is 8:30, the same slot encoding that GetNextTime
			// decodes.
			m_ComboBoxes[Combox_W_H].SelectedIndex=17;				//8点半

			// Items start at 0 in steps of 1, so default index 8 is hour 8 and index 30 is minute
			// 30.
			AddComboBoxValue(m_ComboBoxes[Combox_D_H],0,23,1,8);
			AddComboBoxValue(m_ComboBoxes[Combox_D_M],0,59,1,30);
			AddComboBoxValue(m_ComboBoxes[Combox_I_H],0,23,1,8);
			AddComboBoxValue(m_ComboBoxes[Combox_I_M],0,59,1,30);

			// An empty value checks radio 0, and radio_CheckedChanged then disables every combo
			// box and label.
			Value="";
		}

		public System.Windows.Forms.ComboBox Combox_IM
		{
			get{return m_ComboBoxes[Combox_I_M];}
		}
		/// <summary>
		/// Weekly mode stores combo indexes (weekday and half-hour slot), while daily and interval
		/// modes store the displayed numbers; these are the forms GetNextTime and GetDescription
		/// read.
		/// </summary>
		public string Value
		{
			get
			{
				string strVal="";
				if (m_RadioButtons[1].Checked)
					strVal="W\n"+m_ComboBoxes[Combox_W_W].SelectedIndex.ToString()+"\n"+m_ComboBoxes[Combox_W_H].SelectedIndex.ToString();
				else if (m_RadioButtons[2].Checked)
					strVal="D\n"+m_ComboBoxes[Combox_D_H].Text+"\n"+m_ComboBoxes[Combox_D_M].Text;
				else if (m_RadioButtons[3].Checked)
					strVal="I\n"+m_ComboBoxes[Combox_I_H].Text+"\n"+m_ComboBoxes[Combox_I_M].Text;
				return strVal;
			}
			set
			{
				if (value!=null && value.Length>0)
				{
					string[]Values=value.Split('\n');
					// A three-line value with an unknown mode letter leaves the controls
					// unchanged.
					if (Values.Length==3)
					{
						switch (Values[0])
						{
							case "W":
								m_RadioButtons[1].Checked=true;
								m_ComboBoxes[Combox_W_W].SelectedIndex=Convert.ToInt32(Values[1]);
								m_ComboBoxes[Combox_W_H].SelectedIndex=Convert.ToInt32(Values[2]);
								break;
							case "D":
								m_RadioButtons[2].Checked=true;
								m_ComboBoxes[Combox_D_H].Text=Values[1];
								m_ComboBoxes[Combox_D_M].Text=Values[2];
								break;
							case "I":
								m_RadioButtons[3].Checked=true;
								m_ComboBoxes[Combox_I_H].Text=Values[1];
								m_ComboBoxes[Combox_I_M].Text=Values[2];
								break;
						}
					}
					else
						m_RadioButtons[0].Checked=true;
				}
				else
					m_RadioButtons[0].Checked=true;
			}
		}
		/// <summary>
		/// Fills comboBox from nStartValue to nEndValue in steps of nInterval, then selects the
		/// item at position nDefaultIndex, which is a position and not a value.
		/// </summary>
		private void AddComboBoxValue(ComboBox comboBox,int nStartValue,int nEndValue,int nInterval,int nDefaultIndex)
		{
			comboBox.Items.Clear();
			for (int i=nStartValue;i<=nEndValue;i+=nInterval)
				comboBox.Items.Add(i.ToString());
			comboBox.SelectedIndex=nDefaultIndex;
		}
		private void radio_CheckedChanged(object sender, EventArgs e)
		{
			if (sender is RadioButton)
			{
				int nSelectRadioIndex=Convert.ToInt32(((RadioButton)sender).Tag.ToString());
				for (int i=0;i<m_ComboBoxes.Length;i++)
					m_ComboBoxes[i].Enabled=((i/2)+1==nSelectRadioIndex);
				for (int i=0;i<m_Label.Length;i++)
					m_Label[i].Enabled=((i+1)/2+1==nSelectRadioIndex);
			}
		}
	}
}
