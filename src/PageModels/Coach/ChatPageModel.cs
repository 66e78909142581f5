/*
 * Drives a chat screen between the current user and other recipients, optionally linked to a
 * student or to one of the student's injuries. The constructor sets up the bindable state and,
 * when a student is given, loads student data on the main thread to fill the student header.
 * SendMessage picks one of two paths. Without a ChatID, CreateNewChat posts a whole chat with its
 * first message. Otherwise CreateMessage posts a single message. Both then upload any queued Media
 * against the returned message id and broadcast the new message through App.SignalR.
 * GetChatHistory and ProcessChat load an existing chat, download attachments into a temp folder,
 * and rebuild the message list and the participant header. The health-action flow
 * (HealthActionTask, SelectedAction, SubmitHealthActionCmd) records an action on injury chats,
 * posts it as a chat message and refreshes the header.
 */
using System;
using CommunityToolkit.Mvvm.Input;
using RalriVio.Enums;
using RalriVio.Models;
using LorvaRel.Objects;
using LorvaRel.Objects.Enums;
using LorvaRel.Objects.SignalR;
using RalriVio.Helpers;
using RalriVio.Pages.Coach;
using RalriVio.CoachApiCall;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using RalriVio.LanguageResource;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using RalriVio.Pages.Shared;
using RalriVio.PageModels.Shared;
using Microsoft.AppCenter.Crashes;
using Microsoft.Maui.Storage;
using Newtonsoft.Json.Linq;

namespace RalriVio.PageModels.Coach;

/// <summary>
/// View model for the chat page; it passes true to the BasePageModel constructor, and most
/// properties raise onPropChange so bound views update.
/// </summary>
public class ChatPageModel : BasePageModel
{
	private const int MARGIN = 0;
	/// <summary>
	/// Set by whoever opens the page; when true, BackButtonCmd only pops the page instead of
	/// marking the chat read and switching the main page.
	/// </summary>
	public bool IsFromMessageList;
	public bool IsVideoCallVisible { get; set; }
	/// <summary>
	/// Guid.Empty means the chat has no student; CreateNewChat, AttachStudentInjuryCmd,
	/// AttachContactsCmd and GetApprovedProvidersBySchoolId branch on it, and AttachStudentToChat
	/// replaces it.
	/// </summary>
	private Guid _studentGuid;
	/// <summary>
	/// Folder where ProcessChat writes downloaded PDFs and image thumbnails, named from each file's
	/// FileId.
	/// </summary>
	public string storePath;
	/// <summary>
	/// Guards OnAppearing so the student panel is expanded automatically only on the first
	/// appearance.
	/// </summary>
	private bool first = true;
	/// <summary>
	/// A null or empty chatId marks a chat not yet created on the server, so the first send goes
	/// through CreateNewChat; student Guid.Empty marks a general chat with no student.
	/// </summary>
	public ChatPageModel(Guid student, Guid districtIdOfChat, string injuryGuid = null, bool HaveParentalConsent = false, HealthAction HealthActionTaken = HealthAction.NULL, string chatId = null, bool showNewChatHeader = false) : base(true)
	{
		_studentGuid = student;
		// Starts true so the first OnAppearing scrolls to the newest message.
		DoScrollToBottom = true;
		_districtIdOfChat = districtIdOfChat;
		ChatID = chatId;
		ChatParticipants = new List<ChatUser>();
		MultipleUsersNames = string.Empty;
		ChatMessageCellsource = new ObservableCollection<MessageCell>();
		DisplayInitials = new ObservableCollection<ChatUser>();
		ChatImages = new ObservableCollection<ChatFile>();
		storePath = App.Utility.CreateTempFolder("ChatFiles");
		_haveParentalConsent = HaveParentalConsent;
		_healthActionTaken = HealthActionTaken;
		// new Guid throws FormatException for a string that is not a GUID; null or empty maps to
		// Guid.Empty, which CreateNewChat reads as "no injury attached".
		_attachedInjuryGuid = String.IsNullOrEmpty(injuryGuid) ? Guid.Empty : new Guid(injuryGuid);
		ShowNewChatHeader = showNewChatHeader;
		// The header text depends only on whether a student was passed in.
		NewChatHeader = student != Guid.Empty ? AppResources.StudentOverviewNotSent : AppResources.NewChatNotCreated;
		ShowStudentInfoStack = false;
		// Outside Coach mode the health action can be edited; the loop fills the picker with every
		// HealthAction value whose description (GetDescription with true) is non-empty, storing
		// the enum's int as ID.
		if (App.CurrentAppMode != AppMode.Coach)
		{
			EditHealthActionEnabled = true;
			string desc = string.Empty;
			HealthActions = new ObservableCollection<IDValuePair>();
			var enumValues = Enum.GetValues(typeof(HealthAction));
			foreach (var val in enumValues)
			{
				desc = StaticHelpers.GetDescription((HealthAction)val, true);
				if (!string.IsNullOrEmpty(desc))
				{
					HealthActions.Add(new IDValuePair
					{
						ID = (int)val,
						Value = desc,
					});
				}
			}
		}
		else
		{
			// In Coach mode the health action is read-only: the menu stays hidden and only the
			// text is shown.
			EditHealthActionEnabled = false;
			ShowHealthActionMenu = false;
			ShowHealthActonText = true;
		}

		// Initial value only; RefreshStudentBubleThing reassigns this flag once the student data
		// is known.
		EnabledAttachInjury = App.CurrentAppMode != AppMode.Coach;
		if (_studentGuid != Guid.Empty)
		{
			// The load is started but not awaited, and the empty catch discards its exceptions, so
			// StudentInfo can still be null when the page first appears.
			MainThread.InvokeOnMainThreadAsync(async () =>
			{
				try
				{
					await GetStudentData(_studentGuid, injuryGuid);
					// Must run after GetStudentData because it reads StudentInfo and
					// currentAthleteMobile filled by that call.
					RefreshStudentBubleThing();
				}
				catch (Exception)
				{
				}
			});
		}

		Message = string.Empty;
		// The student panel starts collapsed; 50 and 40 match StudentInfoMinHeight and
		// StudentInfoFrameMinHeight.
		UtilityRowHeight = 47;
		UtilityRowWrapperHeight = 47;
		IsRefreshing = false;
		ImageMesaage = false;
		ShowTextMessage = true;
		ShowStudentInfo = false;
		StudentInfoStackHeight = 50;
		StudentInfoFrameHeight = 40;
		ShowArrowImage = true;
		// Example: 60 on a tablet, 30 on a phone.
		RightArrowSize = App.IsTablet ? 60 : 30;
		Media = new ObservableCollection<MediaFile>();
		IsPhoneXorAbove = new Thickness(0);
		IsVideoCallVisible = true;
	}

	/// <summary>
	/// Filled by GetStudentData from the athlete detail API; the injury, provider, participant and
	/// overview commands read it, so they depend on the student data having loaded.
	/// </summary>
	private AthleteMobile currentAthleteMobile { get; set; }


	private Thickness _isPhoneXorAbove;
	public Thickness IsPhoneXorAbove
	{
		get => _isPhoneXorAbove;
		set
		{
			_isPhoneXorAbove = value;
			onPropChange(nameof(IsPhoneXorAbove));
		}
	}

	/// <summary>
	/// NULL means no action recorded yet; ProcessChat then shows the menu on open injury chats, and
	/// RefreshStudentBubleThing shows the waiting state. SubmitHealthActionCmd updates it after a
	/// successful submit.
	/// </summary>
	private HealthAction _healthActionTaken = HealthAction.NULL;
	/// <summary>
	/// Sent with a new chat as HaveParentalConsent and shown as Yes/No in the header;
	/// AttachStudentToChat overwrites it.
	/// </summary>
	public bool _haveParentalConsent { get; set; }
	/// <summary>
	/// A non-empty value makes CreateNewChat link the chat to this injury instead of to the
	/// student.
	/// </summary>
	private Guid _attachedInjuryGuid;
	/// <summary>
	/// District passed to most API calls; CreateNewChat replaces it with the server's DistrictId,
	/// and OnAppearing copies it into App.CurrentAthleteDistrictId.
	/// </summary>
	public Guid _districtIdOfChat;


	private bool _isChatOpen;
	public bool IsChatOpen
	{
		get { return _isChatOpen; }
		// Also derives InputAreaOpacity: 1 when the chat is open, 0.5 when closed, raising both
		// notifications.
		set
		{
			_isChatOpen = value;
			InputAreaOpacity = value ? 1 : 0.5;
			onPropChange(nameof(IsChatOpen));
			onPropChange(nameof(InputAreaOpacity));
		}
	}

	private bool _showNewChatHeader;
	public bool ShowNewChatHeader
	{
		get { return _showNewChatHeader; }
		set
		{
			_showNewChatHeader = value;
			onPropChange(nameof(ShowNewChatHeader));
		}
	}

	private double _inputAreaOpacity;
	public double InputAreaOpacity
	{
		get { return _inputAreaOpacity; }
		set
		{
			_inputAreaOpacity = value;
			onPropChange(nameof(InputAreaOpacity));
		}
	}

	private bool _showStudentInfoStack;
	public bool ShowStudentInfoStack
	{
		get { return _showStudentInfoStack; }
		set
		{
			_showStudentInfoStack = value;
			onPropChange(nameof(ShowStudentInfoStack));
		}
	}

	private bool _isScrollEnabled;
	public bool IsScrollEnabled
	{
		get { return _isScrollEnabled; }
		set
		{
			_isScrollEnabled = value;
			onPropChange(nameof(IsScrollEnabled));
		}
	}

	private string _newChatHeader;
	public string NewChatHeader
	{
		get { return _newChatHeader; }
		set
		{
			_newChatHeader = value;
			onPropChange(nameof(NewChatHeader));
		}
	}

	#region Overide BasePageMethods

	public override void OnAppearing(params object[] o)
	{
		base.OnAppearing(o);

		// App.CurrentAthleteDistrictId is shared state; setting it on each appearance makes
		// GetChatHistory and the file downloads use this chat's district.
		App.CurrentAthleteDistrictId = _districtIdOfChat;
		// Expand the student details once when the health action menu is shown.
		if (ShowHealthActionMenu && !ShowStudentInfo && first)
		{
			StudentCellTapped?.Execute(null);
			first = false;
		}

		// The scroll runs once; when the list is null or empty the early return leaves the flag
		// set, so a later appearance can still scroll.
		if (DoScrollToBottom)
		{
			if (ChatMessageCellsource == null)
				return;

			if (ChatMessageCellsource.Count == 0)
				return;

			// Index of the last item, e.g. 12 messages scroll to index 11.
			ScrollToLast?.Invoke(ChatMessageCellsource.Count - 1);

			DoScrollToBottom = false;
		}
	}



	/// <summary>
	/// Cleared after the first scroll and by ViewHealthFileCmd before it opens a viewer, so
	/// returning from the viewer keeps the current position.
	/// </summary>
	public bool DoScrollToBottom { get; set; }

	#endregion

	private double _rightArrowSize;
	public double RightArrowSize
	{
		get { return _rightArrowSize; }
		set
		{
			_rightArrowSize = value;
			onPropChange(nameof(RightArrowSize));
		}
	}
	private bool _showStudentInfo;
	public bool ShowStudentInfo
	{
		get { return _showStudentInfo; }
		set
		{
			_showStudentInfo = value;
			onPropChange(nameof(ShowStudentInfo));
		}
	}

	private bool _showArrowImage;
	public bool ShowArrowImage
	{
		get { return _showArrowImage; }
		set
		{
			_showArrowImage = value;
			onPropChange(nameof(ShowArrowImage));
		}
	}

	private bool _hasInjury;
	/// <summary>
	/// RefreshStudentBubleThing sets HasInjury and NoInjury as opposites; HasInjury also selects
	/// the height set used by ProccessStudentInfoCellHeight and SwipeCommand.
	/// </summary>
	public bool HasInjury { get { return _hasInjury; } set { _hasInjury = value; onPropChange(nameof(HasInjury)); } }
	private bool _noInjury;
	public bool NoInjury { get { return _noInjury; } set { _noInjury = value; onPropChange(nameof(NoInjury)); } }

	/// <summary>
	/// Min values apply while the panel is collapsed; ProccessStudentInfoCellHeight picks one of
	/// the Max groups from HasInjury and SelectedAction.
	/// </summary>
	private const int StudentInfoMaxHeight = 210;
	private const int StudentInfoMinHeight = 50;
	private const int StudentInfoFrameMaxHeight = 200;
	private const int StudentInfoFrameMinHeight = 40;
	private const int StudentInfoGridMaxHeight = 70;
	private const int StackMaxHeight = 460;
	private const int StackMaxFrameHeight = 450;
	private const int StackMinFrameHeight = 40;
	private const int SelectedActionMaxHeight = 440;
	private const int SelectedActionMaxFrameHeight = 430;
	private const int GridInfoMaxFrameHeight = 315;

	private double _sudentInfoStackHeight;
	public double StudentInfoStackHeight { get { return _sudentInfoStackHeight; } set { _sudentInfoStackHeight = value; onPropChange(nameof(StudentInfoStackHeight)); } }

	private double _sudentInfoFrameHeight;
	public double StudentInfoFrameHeight { get { return _sudentInfoFrameHeight; } set { _sudentInfoFrameHeight = value; onPropChange(nameof(StudentInfoFrameHeight)); } }

	private double _sudentInfoGridHeight;
	public double StudentInfoGridHeight { get { return _sudentInfoGridHeight; } set { _sudentInfoGridHeight = value; onPropChange(nameof(StudentInfoGridHeight)); } }

	private AthleteAndInjuryMini _studentInfo;
	public AthleteAndInjuryMini StudentInfo { get { return _studentInfo; } set { _studentInfo = value; onPropChange(nameof(StudentInfo)); } }
	public string SchoolName { get => _schoolName; set { _schoolName = value; onPropChange(nameof(SchoolName)); } }
	private string _studentName;
	public string StudentName { get { return _studentName; } set { _studentName = value; onPropChange(nameof(StudentName)); } }
	private string _studentDOB;
	public string StudentDOB { get { return _studentDOB; } set { _studentDOB = value; onPropChange(nameof(StudentDOB)); } }
	private string _studentSID;
	public string StudentSID { get { return _studentSID; } set { _studentSID = value; onPropChange(nameof(StudentSID)); } }
	private string _dateofInjury;
	public string DateofInjury { get { return _dateofInjury; } set { _dateofInjury = value; onPropChange(nameof(DateofInjury)); } }
	private string _timeofInjury;
	public string TimeofInjury { get { return _timeofInjury; } set { _timeofInjury = value; onPropChange(nameof(TimeofInjury)); } }
	private string _bodySites;
	public string BodySites { get { return _bodySites; } set { _bodySites = value; onPropChange(nameof(BodySites)); } }
	private string _anatomicalSite;
	public string AnatomicalSite { get { return _anatomicalSite; } set { _anatomicalSite = value; onPropChange(nameof(AnatomicalSite)); } }
	private string _parentalConsentDisplay;
	public string ParentalConsentDisplay { get { return _parentalConsentDisplay; } set { _parentalConsentDisplay = value; onPropChange(nameof(ParentalConsentDisplay)); } }
	private string _injuryStatus;
	public string InjuryStatus { get { return _injuryStatus; } set { _injuryStatus = value; onPropChange(nameof(InjuryStatus)); } }
	private string _injuryTypes;
	public string InjuryTypes { get { return _injuryTypes; } set { _injuryTypes = value; onPropChange(nameof(InjuryTypes)); } }
	private string _observation;
	public string Observations { get { return _observation; } set { _observation = value; onPropChange(nameof(Observations)); } }
	private string _palpations;
	public string Palpations { get { return _palpations; } set { _palpations = value; onPropChange(nameof(Palpations)); } }
	private string _guardianName;
	public string GuardianName { get { return _guardianName; } set { _guardianName = value; onPropChange(nameof(GuardianName)); } }
	private string _guardianPhone;
	public string GuardianPhone { get { return _guardianPhone; } set { _guardianPhone = value; onPropChange(nameof(GuardianPhone)); } }
	private string _healthActionDisplay;
	public string HealthActionDisplay { get { return _healthActionDisplay; } set { _healthActionDisplay = value; onPropChange(nameof(HealthActionDisplay)); } }

	/// <summary>
	/// async void handler for StudentCellTapped: flips the expanded state and the arrow, then
	/// recomputes the panel heights.
	/// </summary>
	private async void HandleStudentViewHeightLogic()
	{
		ShowStudentInfo = !ShowStudentInfo;
		ShowArrowImage = !ShowArrowImage;
		IsStudentInfoShowed = true;
		await ProccessStudentInfoCellHeight();
	}

	public bool IsStudentInfoShowed;

	/// <summary>
	/// Contains no await, so it completes synchronously. Example: with an injury, the panel
	/// expanded and the custom action selected, it sets stack 460, frame 450, grid 315 and vertical
	/// scrolling; collapsed, it sets 50 and 40. With no injury and the panel expanded, it sets 210,
	/// 200, grid 70 and no scrolling.
	/// </summary>
	public async Task ProccessStudentInfoCellHeight()
	{
		if (!HasInjury)
		{
			StudentInfoStackHeight = ShowStudentInfo ? StudentInfoMaxHeight : StudentInfoMinHeight;
			StudentInfoFrameHeight = ShowStudentInfo ? StudentInfoFrameMaxHeight : StudentInfoFrameMinHeight;
			StudentInfoGridHeight = StudentInfoGridMaxHeight;
			StudentInfoScrollViewOrientation = ScrollOrientation.Neither;
		}
		else
		{
			// Only the injury layout scrolls, and only while expanded.
			StudentInfoScrollViewOrientation = ShowStudentInfo ? ScrollOrientation.Vertical : ScrollOrientation.Neither;
			if (SelectedAction != null)
			{
				// The custom action gets 460/450 rather than the 440/430 used for the other
				// actions and for no selection.
				if (SelectedAction.ID == (int)HealthAction.CUSTOM_ACTION)
				{
					StudentInfoStackHeight = ShowStudentInfo ? StackMaxHeight : StudentInfoMinHeight;
					StudentInfoFrameHeight = ShowStudentInfo ? StackMaxFrameHeight : StudentInfoFrameMinHeight;
				}
				else
				{
					StudentInfoStackHeight = ShowStudentInfo ? SelectedActionMaxHeight : StudentInfoMinHeight;
					StudentInfoFrameHeight = ShowStudentInfo ? SelectedActionMaxFrameHeight : StudentInfoFrameMinHeight;
				}
			}
			else
			{
				StudentInfoStackHeight = ShowStudentInfo ? SelectedActionMaxHeight : StudentInfoMinHeight;
				StudentInfoFrameHeight = ShowStudentInfo ? SelectedActionMaxFrameHeight : StudentInfoFrameMinHeight;
			}

			StudentInfoGridHeight = GridInfoMaxFrameHeight;
		}
	}

	private ScrollOrientation _studentInfoScrollViewOrientation;
	public ScrollOrientation StudentInfoScrollViewOrientation { get { return _studentInfoScrollViewOrientation; } set { _studentInfoScrollViewOrientation = value; onPropChange(nameof(StudentInfoScrollViewOrientation)); } }

	private Command _studentCellTapped;
	public Command StudentCellTapped
	{
		get
		{
			return _studentCellTapped ?? (_studentCellTapped =
				new Command(() =>
				{
					HandleStudentViewHeightLogic();
				}));
		}
	}

	private Command _swipeCommand;
	/// <summary>
	/// Collapses the panel if it is expanded; since ShowStudentInfo is false by the height step,
	/// the ternaries resolve to the min heights 50/40, with grid heights 50 or 250 depending on
	/// HasInjury.
	/// </summary>
	public Command SwipeCommand
	{
		get
		{
			return _swipeCommand ?? (_swipeCommand = new Command(
				() =>
				{
					if (ShowStudentInfo)
					{
						ShowStudentInfo = false;
						ShowArrowImage = true;
					}

					if (!HasInjury)
					{
						StudentInfoStackHeight = ShowStudentInfo ? StudentInfoMaxHeight : StudentInfoMinHeight;
						StudentInfoFrameHeight = ShowStudentInfo ? StudentInfoFrameMaxHeight : StudentInfoFrameMinHeight;
						StudentInfoGridHeight = 50;
					}
					else
					{
						StudentInfoStackHeight = ShowStudentInfo ? 410 : StudentInfoMinHeight;
						StudentInfoFrameHeight = ShowStudentInfo ? 400 : StudentInfoFrameMinHeight;
						StudentInfoGridHeight = 250;
					}
				}));
		}
	}

	string AttachmentLocalDirLocation;

	/// <summary>
	/// Files queued for the next send; the camera and gallery paths cap it at five, and it is
	/// uploaded after the message exists on the server, then cleared.
	/// </summary>
	ObservableCollection<MediaFile> _media;
	// To show in the screen as selected picture/vedio
	public ObservableCollection<MediaFile> Media
	{
		get { return _media; }
		set
		{
			_media = value;
			onPropChange(nameof(Media));
		}
	}

	// To upload to API
	private List<ChatFile> _msgAttachments;
	public List<ChatFile> MsgAttachments
	{
		get { return _msgAttachments; }
		set
		{
			_msgAttachments = value;
			onPropChange(nameof(MsgAttachments));
		}
	}

	private string GetHealthLocalFileURI(string fileName)
	{
		return App.Utility.GetFilePathFromFolderPathAndFileName(AttachmentLocalDirLocation, fileName);
	}

	/// <summary>
	/// Asks for the permission only when it is not already granted; returns true only if it ends up
	/// granted.
	/// </summary>
	public async Task<bool> CameraPermissionCheck()
	{
		if (await Permissions.CheckStatusAsync<Permissions.Camera>() != PermissionStatus.Granted)
		{
			if (await Permissions.RequestAsync<Permissions.Camera>() != PermissionStatus.Granted)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Same check-then-request pattern as CameraPermissionCheck, for storage read.
	/// </summary>
	private async Task<bool> StoragePermissionCheck()
	{
		if (await Permissions.CheckStatusAsync<Permissions.StorageRead>() != PermissionStatus.Granted)
		{
			if (await Permissions.RequestAsync<Permissions.StorageRead>() != PermissionStatus.Granted)
			{
				return false;
			}
		}
		return true;
	}

	#region

	private string _message = string.Empty;
	/// <summary>
	/// Grows or shrinks the input box by 15 per line break typed or deleted at the end. Example:
	/// "hi" to "hi\n" is longer and ends in a newline, so ChatBoxHeight goes from 30 to 45 and the
	/// wrapper to 65; deleting that newline takes it back to 30. Setting an empty string resets to
	/// 30.
	/// </summary>
	public string Message
	{
		get { return _message; }
		set
		{
			if (value == string.Empty)
			{
				ChatBoxHeight = 30;
			}
			else
			{
				char[] oldChars = _message.ToCharArray();
				char[] newChars = value.ToCharArray();
				if (oldChars.Length < newChars.Length)
				{
					if (newChars.Last() == '\n')
					{
						ChatBoxHeight += 15;
					}
				}
				else if (oldChars.Length != newChars.Length && oldChars.Last() == '\n')
				{
					ChatBoxHeight -= 15;
				}
			}
			_message = value;
			onPropChange(nameof(Message));
		}
	}

	private double _chatBoxWrapperHeight = 50;
	public double ChatBoxWrapperHeight
	{
		get { return _chatBoxWrapperHeight; }
		set
		{
			_chatBoxWrapperHeight = value;
			onPropChange(nameof(ChatBoxWrapperHeight));
		}
	}

	private double _chatBoxHeight = 30;
	/// <summary>
	/// Keeps the wrapper 20 taller than the box, e.g. 30 gives the default wrapper height of 50.
	/// </summary>
	public double ChatBoxHeight
	{
		get { return _chatBoxHeight; }
		set
		{
			_chatBoxHeight = value;
			onPropChange(nameof(ChatBoxHeight));
			ChatBoxWrapperHeight = value + 20;
		}
	}

	private Command _removeImage;
	/// <summary>
	/// Removes the tapped MediaFile; when the last one goes, the wrapper returns to 50 and the
	/// input switches back to text mode.
	/// </summary>
	public Command RemoveImage
	{
		get
		{
			return _removeImage ?? (_removeImage = new Command((object sender) =>
						   {
							   MediaFile selectedItem = sender as MediaFile;
							   Media.Remove(selectedItem);
							   if (Media.Count == 0)
							   {
								   ChatBoxWrapperHeight = 50;
								   ImageMesaage = false;
								   ShowTextMessage = true;
							   }
						   }));
		}
	}

	private bool _imageMessage;
	public bool ImageMesaage
	{
		get
		{
			return _imageMessage;
		}
		set
		{
			_imageMessage = value;
			onPropChange(nameof(ImageMesaage));
		}
	}

	private bool _showTextMessage = true;
	public bool ShowTextMessage
	{
		get { return _showTextMessage; }
		set
		{
			_showTextMessage = value; onPropChange(nameof(ShowTextMessage));
		}
	}

	private Command _cameraCommand;
	/// <summary>
	/// Refuses once five files are queued; otherwise it offers camera or library through a
	/// localized action sheet.
	/// </summary>
	public Command CameraCommand
	{
		get
		{
			return _cameraCommand ?? (_cameraCommand =
				new Command(async () =>
				{
					if (Media != null && Media.Count >= 5)
					{
						Acr.UserDialogs.UserDialogs.Instance.Alert("Maximum 5 attachments.");
						return;
					}

					string action = await Acr.UserDialogs.UserDialogs.Instance.ActionSheetAsync(AppResources.SelectOrTakePhoto,
					 AppResources.Cancel,
					 null,
					 null,
					 AppResources.TakePhoto, AppResources.ChooseFromLibrary);
					// The chosen text is compared with the same AppResources strings used to build
					// the sheet, so both must stay identical.
					if (CommonHelper.AreStringsEqual(action, AppResources.TakePhoto))
					{
						if (await CameraPermissionCheck() == false)
						{
							SimpleAlert(AppResources.CameraPermissionIsRequiredToTakePhoto);
							return;
						}

						await TakePicture();
					}
					else if (CommonHelper.AreStringsEqual(action, AppResources.ChooseFromLibrary))
					{
						// After a true result the chosen file is read from App.SelectedFile;
						// unlike TakePicture, this branch leaves ImageMesaage and
						// ChatBoxWrapperHeight as they are.
						if (await camera.SelectPicture())
						{
							MediaFile file = App.Utility.CreateMediafileForCamera(App.SelectedFile.Path, App.SelectedFile.OriginalFilename);
							file = SetImageName(file);
							Media.Add(file);
							ShowAttachment = true;
							FileTitle = App.SelectedFile.OriginalFilename;
						}
					}
				}));
		}
	}

	/// <summary>
	/// Gives a generated name with a ".jpeg" extension only when the file has no name; an existing
	/// name is kept.
	/// </summary>
	private MediaFile SetImageName(MediaFile media)
	{
		if (string.IsNullOrEmpty(media.FileName))
		{
			media.FileName = Constants.GenerateFileName() + ".jpeg";
		}
		return media;
	}

	CameraHelper _camera;
	#region CameraFunctions

	/// <summary>
	/// Created on first use and reused for picking, capturing and uploading.
	/// </summary>
	CameraHelper camera => _camera ?? (_camera = new CameraHelper());

	async Task SelectPicture()
	{
		try
		{
			camera.MediaLabel = DateTime.Now.ToString("yyyyMMddHHmmss");
			await App.Utility.PickPhotosAsync();
		}
		catch (Exception ex)
		{
			HideLoading();
			App.GlobalLog(ex, "LorvaRel.PageModels.Coach.ChatPageModel.SelectPicture");
		}
	}

	async Task TakePicture()
	{
		try
		{
			// Label is a 14-digit local timestamp, year down to seconds.
			camera.MediaLabel = DateTime.Now.ToString("yyyyMMddHHmmss");
			// On success the captured file is read from App.SelectedFile, named if needed and
			// queued in Media.
			if (await camera.TakePicture())
			{
				MediaFile file = App.Utility.CreateMediafileForCamera(App.SelectedFile.Path, App.SelectedFile.OriginalFilename);

				file = SetImageName(file);

				Media.Add(file);

				if (Media.Count > 0)
				{
					ImageMesaage = true;
					// Image mode enlarges the wrapper to 170 to make room for the attachment
					// strip.
					ChatBoxWrapperHeight = 170;
					ShowAttachment = true;
					FileTitle = App.SelectedFile.OriginalFilename;
				}

				// Media[5] is the sixth item, so the list is trimmed back to five and the user is
				// told the limit.
				if (Media.Count > 5)
				{
					Media.Remove(Media[5]);
					Acr.UserDialogs.UserDialogs.Instance.Alert(AppResources.MaximumXAttachments);
				}
			}

			HideLoading();
		}
		catch (Exception ex)
		{
			HideLoading();
			App.GlobalLog(ex, "LorvaRel.PageModels.Coach.ChatPageModel.TakePicture");
		}
	}

	#endregion CameraFunctions

	Command _sendMessage;
	/// <summary>
	/// Trims the text first, rejects a send with neither text nor media, and then chooses between
	/// creating the chat and appending to it by ChatID.
	/// </summary>
	public Command SendMessage
	{
		get
		{
			return _sendMessage ?? (_sendMessage =
				new Command(async () =>
				{
					// Goes through the Message setter, so trimming a trailing newline can also
					// shrink ChatBoxHeight.
					Message = CommonHelper.ConvertToTrimString(Message);
					if (string.IsNullOrEmpty(Message) && Media.Count == 0)
					{
						SimpleAlert(AppResources.SendingEmptyMessageIsNotAllowed);
						return;
					}

					if (String.IsNullOrEmpty(ChatID))
					{
						await CreateNewChat();
					}
					else await CreateMessage();
				}));
		}
	}

	#endregion

	private ObservableCollection<ChatFile> _chatImage;
	/// <summary>
	/// Image attachments downloaded by ProcessChat; the whole list is handed to
	/// ImageViewerPageModel so the viewer can page through every image in the chat.
	/// </summary>
	public ObservableCollection<ChatFile> ChatImages
	{
		get { return _chatImage; }
		set
		{
			_chatImage = value;
			onPropChange(nameof(ChatImages));
		}
	}

	private Command _viewHealthFileCmd;
	/// <summary>
	/// Branches on the file: with no MimeType it opens the image viewer straight away; a PDF opens
	/// the PDF viewer; an image with no local FilePath is first downloaded in full size; other
	/// types show an unsupported-preview alert.
	/// </summary>
	public Command ViewHealthFileCmd
	{
		get
		{
			return _viewHealthFileCmd ?? (_viewHealthFileCmd =
				new Command(async (e) =>
				{
					try
					{
						if (!(await IsInternetAvailableAsync()))
							return;

						ChatFile file = e as ChatFile;
						// Clears DoScrollToBottom on the page currently on top, so coming back
						// from the viewer does not jump to the bottom.
						var page = Application.Current.MainPage.Navigation.NavigationStack.LastOrDefault();
						if (page != null)
						{
							if (page.BindingContext is ChatPageModel vm)
							{
								vm.DoScrollToBottom = false;
							}
						}
						
						if (String.IsNullOrEmpty(file.MimeType))
						{
							ShowLoading();
							// App.SelectedPDFURI is the shared hand-off read by the viewer pages,
							// used for images as well as PDFs.
							App.SelectedPDFURI = file.FilePath;
							var imageViewer = new ImageViewerPage { BindingContext = new ImageViewerPageModel(ChatImages) };
							HideLoading();
							await Application.Current.MainPage.Navigation.PushAsync(imageViewer);
							return;
						}
						else if (CommonHelper.AreStringsEqual(file.MimeType, "application/pdf"))
						{
							ShowLoading();

							App.SelectedPDFURI = file.FilePath;

							var pdf = App.ViewFactory.CreatePage(AppMode.Coach, ".Coach.PDFViewerPageModel", ".Coach.PDFViewerPage", true);

							HideLoading();

							await Application.Current.MainPage.Navigation.PushAsync(pdf);

							return;
						}
						else if (string.IsNullOrEmpty(file.FilePath))
						{
							string FileLocalLocation = string.Empty;
							// Full-size files are named FileId plus extension, separate from the
							// "-Thumbnail" files that ProcessChat writes, so both can sit in the
							// same folder.
							if (CommonHelper.AreStringsEqual(file.MimeType, "image/jpeg"))
							{
								FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(
								App.Utility.CreateTempFolder("ChatFiles"), CommonHelper.ConvertToString(file.FileId) + ".jpeg");
							}
							else if (CommonHelper.AreStringsEqual(file.MimeType, "image/png"))
							{
								FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(
								App.Utility.CreateTempFolder("ChatFiles"), CommonHelper.ConvertToString(file.FileId) + ".png");
							}
							else if (CommonHelper.AreStringsEqual(file.MimeType, "image/jpg"))
							{
								FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(
								App.Utility.CreateTempFolder("ChatFiles"), CommonHelper.ConvertToString(file.FileId) + ".jpg");
							}
							else
							{
								// Show a message
								Acr.UserDialogs.UserDialogs.Instance.Alert(AppResources.NotSupportedForPreviewPleaseOpenInTheWebsite);
								return;
							}

							ShowLoading();

							// When the download fails, FilePath stays as it was and the viewer
							// still opens below.
							bool success = await ChatApiCallCoach.Get().File(file, FileLocalLocation, CommonHelper.ConvertToString(App.CurrentAthleteDistrictId));

							HideLoading();

							if (success)
							{
								file.FilePath = FileLocalLocation;

								// This will only work for images. Don't show PDF Preview here.
								ChatImages.Where(x => x.FileId == file.FileId).FirstOrDefault().FilePath = FileLocalLocation;
							}
						}

						App.SelectedPDFURI = file.FilePath;

						var model = new ImageViewerPageModel(ChatImages);
						var view = new ImageViewerPage { BindingContext = model };

						await Application.Current.MainPage.Navigation.PushAsync(view);
					}
					catch (Exception ex)
					{
						App.GlobalLog(ex, "LorvaRel.PageModels.Coach.ChatPageModel.ViewHealthFileCmd");
					}
				}));
		}
	}

	/// <summary>
	/// Builds the chat with its participants and a first text message, picks what it links to,
	/// posts it, and then adopts the server's chat id, district and messages.
	/// </summary>
	private async Task CreateNewChat()
	{
		try
		{
			if (!(await IsInternetAvailableAsync()))
				return;

			Chat chat = new Chat
			{
				CreatedByRecipientId = App.CurrentUser.UserGuid,
				Recipients = JsonConvert.DeserializeObject<List<ChatRecipient>>(JsonConvert.SerializeObject(ChatParticipants)),
				AthleteGUID = _studentGuid == Guid.Empty ? Guid.Empty : StudentInfo.Guid,
				HaveParentalConsent = _haveParentalConsent,
				Messages = new List<ChatMessage>()
				{
					new ChatMessage
					{
						MessageText = Message,
						CreatedByRecipientId = App.CurrentUser.UserGuid,
						MessageType = ChatMessageType.TEXT,
					}
				}
			};
			// Link choice: no student gives LinkType NULL linked to the trainer recipient; a
			// student without an injury gives ATHLETE; an attached injury gives INJURY.
			if (_studentGuid == Guid.Empty)
			{
				chat.LinkType = ChatLinkType.NULL;
				// First throws InvalidOperationException when no participant is a trainer; the
				// catch below logs it.
				chat.LinkId = chat.Recipients.First(r => r.RecipientType == ChatRecipientType.TRAINER).RecipientId.Value;
			}
			else if (_attachedInjuryGuid == Guid.Empty)
			{
				chat.LinkType = ChatLinkType.ATHLETE;
				chat.LinkId = StudentInfo.Guid;
			}
			else
			{
				chat.LinkType = ChatLinkType.INJURY;
				chat.LinkId = _attachedInjuryGuid;
			}

			// Clears the input before the request; the text is already copied into the chat
			// object.
			Message = string.Empty;

			ImageMesaage = false;
			ShowTextMessage = true;
			string json = JsonConvert.SerializeObject(chat);

			var rs = await ChatApiCallCoach.Get().CreateChat(json);
			if (rs != null)
			{
				Chat chatObject = JsonConvert.DeserializeObject<Chat>(CommonHelper.ConvertToString(rs));
				// From here on ChatID is set, so later sends go through CreateMessage.
				ChatParticipants = JsonConvert.DeserializeObject<List<ChatUser>>(JsonConvert.SerializeObject(chatObject.Recipients));
				ChatID = CommonHelper.ConvertToString(chatObject.ChatId);
				_districtIdOfChat = chatObject.DistrictId;
				string ms = JsonConvert.SerializeObject(chatObject.Messages);
				var messages = JsonConvert.DeserializeObject<ObservableCollection<MessageCell>>(ms);
				// IsLeft is true for messages not written by the current user, which places them
				// on the left.
				foreach (var m in messages)
					m.IsLeft = m.CreatedByRecipientId != App.CurrentUser.UserGuid;

				// attachment - ENHANCEMENT FEB 2023
				if (Media.Count != 0)
				{
					// In a new chat the last message is the one just sent, so queued files are
					// uploaded against its id and shown with their local path and preview.
					MessageCell lastmsg = messages.LastOrDefault();
					if (lastmsg != null)
					{
						ShowLoading();

						if (await camera.uploadMultipleToHealth(lastmsg.ChatMessageId, Media))
						{
							foreach (var file in Media)
							{
								lastmsg.Files.Add(new ChatFile() { FilePath = file.Path, ThumbnailFilePath = file.PreviewPath });
							}
						}

						HideLoading();

						// Media is cleared whether or not the upload succeeded.
						Media.Clear();
					}
				}

				ChatMessageCellsource = messages;
				onPropChange(nameof(ChatMessageCellsource));
				// The whole list is replaced, then scrolled to its end.
				ScrollToLast?.Invoke(ChatMessageCellsource.Count - 1);

				// The header is refreshed only when the chat is linked to a student or an injury.
				if (chatObject.LinkType != ChatLinkType.NULL)
				{
					RefreshStudentBubleThing();
				}
				ShowNewChatHeader = false;
				// Tells other clients about the new message, using the last message's id and
				// sender.
				await App.SignalR?.InvokeAsync(SignalRMessageHubEvent.NewMessageCreated, new BroadcastNewMessagePayload
				{
					MessageId = ChatMessageCellsource.LastOrDefault().ChatMessageId,
					ChatId = chatObject.ChatId,
					SenderId = ChatMessageCellsource.LastOrDefault().CreatedByRecipientId,
					DistrictGuid = _districtIdOfChat,
				});
			}
		}
		catch (Exception ex)
		{
			HideLoading();
			App.GlobalLog(ex, "LorvaRel.PageModels.Coach.ChatPageModel.CreateNewChat");
		}
	}

	private bool _isRefreshing;

	public bool IsRefreshing
	{
		get { return _isRefreshing; }
		set
		{
			_isRefreshing = value;
			onPropChange(nameof(IsRefreshing));
		}
	}

	private int _smallestSequenceNum = 0;

	private Command _refreshLVCommand;
	public Command RefreshLVCommand
	{
		get
		{
			return _refreshLVCommand ?? (_refreshLVCommand = new Command(async () =>
			{
				return;
			}));
		}
	}

	/// <summary>
	/// Set by the page; receives the index to scroll to, and the null-conditional calls skip it
	/// when no page has attached a handler.
	/// </summary>
	public Action<int> ScrollToLast;

	/// <summary>
	/// Replaced from server data by ProcessChat and CreateNewChat; serialized into new chats and
	/// passed to the participant and attach pages.
	/// </summary>
	public List<ChatUser> ChatParticipants { get; set; }

	private bool _showAttachment;
	public bool ShowAttachment { get { return _showAttachment; } set { _showAttachment = value; onPropChange(nameof(ShowAttachment)); } }

	private string _fileTitle;
	public string FileTitle { get { return _fileTitle; } set { _fileTitle = value; onPropChange(nameof(FileTitle)); } }

	public ObservableCollection<ChatUser> DisplayInitials { get; set; }
	public ChatUser SingleUser { get; set; }

	private string _singleUserInitials;
	public string SingleUserInitials
	{
		get { return _singleUserInitials; }
		set
		{
			_singleUserInitials = value;
			onPropChange(nameof(SingleUserInitials));
		}
	}

	private bool _multipleUsers;
	public bool MultipleUsers
	{
		get { return _multipleUsers; }
		set
		{
			_multipleUsers = value;
			onPropChange(nameof(MultipleUsers));
		}
	}

	private bool _isSingleUser;
	public bool IsSingleUser
	{
		get
		{
			return _isSingleUser;
		}
		set
		{
			_isSingleUser = value;
			onPropChange(nameof(IsSingleUser));
		}
	}

	private string _multipleUsersNames;
	public string MultipleUsersNames
	{
		get
		{
			return _multipleUsersNames;
		}
		set
		{
			_multipleUsersNames = value;
			onPropChange(nameof(MultipleUsersNames));
		}
	}

	private Command _multipleChatParticipantsCmd;
	/// <summary>
	/// Opens the participant list page with the current athlete and participant list.
	/// </summary>
	public Command MultipleChatParticipantsCmd
	{
		get
		{
			return _multipleChatParticipantsCmd ?? (_multipleChatParticipantsCmd =
				new Command(async () =>
				{
					try
					{
						if (!(await IsInternetAvailableAsync()))
							return;

						var message = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.ChatParticipantsListPageModel", ".Coach.ChatParticipantsListPage", true, currentAthleteMobile, ChatParticipants);

						await Push(message);
					}
					catch (Exception ex)
					{
						App.GlobalLog(ex, "LorvaRel.PageModels.Coach.ChatPageModel.MultipleChatParticipantsCmd");
					}
				}));
		}
	}

	private Command _userDetailsCmd;
	/// <summary>
	/// Opens details for the single other participant; trainers and providers load different data
	/// before the push, and any other recipient type does nothing. SingleUser is set only by
	/// GetInitals when exactly one other participant exists.
	/// </summary>
	public Command UserDetailsCmd
	{
		get
		{
			return _userDetailsCmd ?? (_userDetailsCmd =
				new Command(async () =>
				{
					Page page;

					if (SingleUser.RecipientType == ChatRecipientType.TRAINER)
					{
						page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.UserDetailsPageModel", ".Coach.UserDetailsPage", true, SingleUser.RecipientId);
						await ((UserDetailsPageModel)page.BindingContext).GetHealthDetials();
						await Navigation.PushAsync(page);
					}

					if (SingleUser.RecipientType == ChatRecipientType.PROVIDER)
					{
						page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.UserDetailsPageModel", ".Coach.UserDetailsPage", true, SingleUser.RecipientId);
						await ((UserDetailsPageModel)page.BindingContext).GetProvidersDetials();
						await Navigation.PushAsync(page);
					}

				}));
		}
	}

	/// <summary>
	/// Excludes the current user. One other participant switches the header to single mode with
	/// initials; more than one builds a comma-separated name list; none leaves the flags unchanged.
	/// </summary>
	public void GetInitals()
	{
		DisplayInitials = new ObservableCollection<ChatUser>();
		foreach (var recipient in ChatParticipants)
		{
			if (recipient.RecipientId != App.CurrentUser.UserGuid)
			{
				this.DisplayInitials.Add(recipient);
			}
		}

		if (DisplayInitials.Count == 1)
		{
			this.SingleUser = this.DisplayInitials[0];
			this.SingleUserInitials = SingleUser.Initials;
			this.MultipleUsers = false;
			this.IsSingleUser = true;
			return;
		}

		if (DisplayInitials.Count > 1)
		{
			this.MultipleUsers = true;
			this.IsSingleUser = false;
			var name = string.Empty;
			foreach (var recipient in DisplayInitials)
			{
				name += (recipient.RecipientName + ", ");
			}
			// Example: "A, B, " trims to "A, B," and TrimEnd(',') leaves "A, B".
			name = CommonHelper.ConvertToTrimString(name);
			name = name.TrimEnd(',');
			this.MultipleUsersNames = name;
		}
	}

	ObservableCollection<MessageCell> _chatMessageCellsource;
	public ObservableCollection<MessageCell> ChatMessageCellsource
	{
		get { return _chatMessageCellsource; }
		set
		{
			_chatMessageCellsource = value;
			onPropChange(nameof(ChatMessageCellsource));
		}
	}

	/// <summary>
	/// Needs ChatID to be set; downloads use App.CurrentAthleteDistrictId, which OnAppearing sets
	/// from this chat's district.
	/// </summary>
	public async Task GetChatHistory()
	{

		try
		{
			if (!(await IsInternetAvailableAsync()))
				return;
			
			var rs = await ChatApiCallCoach.Get().GetChat(ChatID, CommonHelper.ConvertToString(App.CurrentAthleteDistrictId));
			if (rs != null)
			{
				Chat chatObject = JsonConvert.DeserializeObject<Chat>(CommonHelper.ConvertToString(rs));
				await ProcessChat(chatObject);
			}
		}

		catch (Exception ex)
		{
			App.GlobalLog(ex, "LorvaRel.PageModels.Coach.ChatPageModel.GetChatHistory");
		}

	}
	/// <summary>
	/// Rebuilds participants, the open state and the health-action visibility, downloads each
	/// attachment in turn, then replaces the message list and the header initials.
	/// </summary>
	public async Task ProcessChat(Chat chat)
	{
		if (!(await IsInternetAvailableAsync()))
			return;

		string recipients = JsonConvert.SerializeObject(chat.Recipients);
		ChatParticipants = JsonConvert.DeserializeObject<List<ChatUser>>(recipients);

		IsChatOpen = chat.Active;
		// Coach mode shows only the text; elsewhere an injury chat shows the menu while no action
		// is recorded and the chat is open, otherwise the text; chats not linked to an injury hide
		// both.
		if (App.CurrentAppMode == AppMode.Coach)
		{
			ShowHealthActionMenu = false;
			ShowHealthActonText = true;
		}
		else
		{
			if (chat.LinkType == ChatLinkType.INJURY)
			{
				ShowHealthActionMenu = _healthActionTaken == HealthAction.NULL && IsChatOpen;
				ShowHealthActonText = !ShowHealthActionMenu;
			}
			else
			{
				ShowHealthActionMenu = false;
				ShowHealthActonText = false;
			}
		}
		CustomHealthAction = chat.HealthActionCustomText;
		string ms = JsonConvert.SerializeObject(chat.Messages);
		var messages = JsonConvert.DeserializeObject<ObservableCollection<MessageCell>>(ms);

		// loop thru each messege and each file in each message 
		foreach (var m in messages)
		{
			// flow box to left or right
			m.IsLeft = m.CreatedByRecipientId != App.CurrentUser.UserGuid;

			if (m.Files != null)
			{
				foreach (var file in m.Files)
				{
					var mimeType = file.MimeType;
					string FileLocalLocation = string.Empty;
					bool isPDF = false;

					// Naming example for FileId F: a PDF is saved whole as "F.pdf", and JPEG and
					// PNG images get "F-Thumbnail.jpeg" or "F-Thumbnail.png"; any other type
					// leaves the location empty but is still passed to File.
					if (CommonHelper.AreStringsEqual(mimeType, "application/pdf"))
					{
						isPDF = true;
						// Since there are not previews for pdfs, we don't need a thumbnail, just the whole file
						FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(
						storePath, CommonHelper.ConvertToString(file.FileId) + ".pdf");
					}
					else if (CommonHelper.AreStringsEqual(mimeType, "image/jpeg"))
					{
						FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(
						storePath, CommonHelper.ConvertToString(file.FileId) + "-Thumbnail.jpeg");
					}
					else if (CommonHelper.AreStringsEqual(mimeType, "image/png"))
					{
						FileLocalLocation = App.Utility.GetFilePathFromFolderPathAndFileName(
						storePath, CommonHelper.ConvertToString(file.FileId) + "-Thumbnail.png");
					}

					// Files are fetched one at a time, in message order.
					if (await ChatApiCallCoach.Get().File(file, FileLocalLocation, CommonHelper.ConvertToString(App.CurrentAthleteDistrictId)))
					{
						// After download, an unknown type gets the generic "file.jpg" icon, and a
						// PDF gets the "pdf.png" icon plus its local FilePath so ViewHealthFileCmd
						// opens it directly.
						if (string.IsNullOrEmpty(FileLocalLocation))
						{
							file.ThumbnailFilePath = "file.jpg";
						}
						else if (isPDF)
						{
							file.ThumbnailFilePath = "pdf.png";
							file.FilePath = FileLocalLocation;
						}
						else
						{
							// Images get only a thumbnail path; their full size is fetched on tap
							// by ViewHealthFileCmd when FilePath is empty.
							file.ThumbnailFilePath = FileLocalLocation;
							ChatImages.Add(file);
						}
					}
				}
			}
		}

		ChatMessageCellsource = messages;
		onPropChange(nameof(ChatMessageCellsource));

		GetInitals();
	}

	/// <summary>
	/// Messages from others are appended directly. The user's own messages are appended only when
	/// their id differs from the last cell, because CreateMessage has already shown a local copy
	/// and patched the server id onto it.
	/// </summary>
	public async Task AppendRemoteMessage(MessageCell m)
	{
		m.IsLeft = m.CreatedByRecipientId != App.CurrentUser.UserGuid;

		// Message from us other than me
		if (m.IsLeft)
		{
			ChatMessageCellsource.Add(m);
			onPropChange(nameof(ChatMessageCellsource));
			ScrollToLast?.Invoke(ChatMessageCellsource.Count - 1);
		}

		// An own message arriving while the list is empty is not added, since Any() is false.
		if (ChatMessageCellsource != null && ChatMessageCellsource.Any() && !m.IsLeft && m.ChatMessageId != ChatMessageCellsource.LastOrDefault().ChatMessageId)
		{
			ChatMessageCellsource.Add(m);
			onPropChange(nameof(ChatMessageCellsource));
			ScrollToLast?.Invoke(ChatMessageCellsource.Count - 1);
		}
	}

	public string ChatID { get; set; }

	/// <summary>
	/// Copies App.Media into the queue and switches to image mode; past five, the loop keeps
	/// removing index 5 until five remain, e.g. seven items lose two.
	/// </summary>
	public void GetSelectedMedia()
	{
		foreach (var media in App.Media)
		{
			Media.Add(media);
		}

		if (Media.Count > 0)
		{
			ImageMesaage = true;
			ShowTextMessage = false;
			ChatBoxWrapperHeight = 170;
		}

		if (Media.Count > 5)
		{
			int i = 5;
			while (i < Media.Count)
			{
				Media.Remove(Media[i]);
			}

			Acr.UserDialogs.UserDialogs.Instance.Alert(AppResources.MaximumXAttachments);
		}
	}

	/// <summary>
	/// customMessage is set by the health-action submit; in that case the user's draft in Message
	/// is used neither for sending nor cleared.
	/// </summary>
	private async Task CreateMessage(string customMessage = "")
	{
		try
		{
			if (!(await IsInternetAvailableAsync()))
				return;

			ShowLoading();

			// Text-only sends show a local copy at once; sends with attachments wait for the
			// server message so the files can be attached to it.
			if (Media.Count == 0)
				AppendLocalMessage(string.IsNullOrEmpty(customMessage) ? Message : customMessage);

			// Guid.Parse throws FormatException if ChatID is not a GUID; the catch below logs it.
			var _message = new
			{
				ChatId = Guid.Parse(ChatID),
				MessageText = string.IsNullOrEmpty(customMessage) ? Message : customMessage,
				CreatedByRecipientId = App.CurrentUser.UserGuid,
				MessageType = ChatMessageType.TEXT,
			};

			if (string.IsNullOrEmpty(customMessage))
				Message = string.Empty;

			ImageMesaage = false;
			ShowTextMessage = true;

			var response = await ChatApiCallCoach.Get().ChangeChatMessage(JsonConvert.SerializeObject
			 (new ChatMessage
			 {
				 ChatId = _message.ChatId,
				 MessageText = _message.MessageText,
				 CreatedByRecipientId = App.CurrentUser.UserGuid,
				 MessageType = ChatMessageType.TEXT,
			 }));

			if (response != null)
			{
				MessageCell tosend = JsonConvert.DeserializeObject<MessageCell>(CommonHelper.ConvertToString(response));

				// The queue is copied so the upload works on a fixed set; the returned message is
				// added with the files' local paths and previews.
				if (Media.Count > 0)
				{
					ObservableCollection<MediaFile> files = new ObservableCollection<MediaFile>(Media);
					if (await camera.uploadMultipleToHealth(tosend.ChatMessageId, files))
					{
						ShowAttachment = false;
						foreach (var file in files)
							tosend.Files.Add(new ChatFile() { FilePath = file.Path, ThumbnailFilePath = file.PreviewPath });
					}
					ChatMessageCellsource.Add(tosend);
					onPropChange(nameof(ChatMessageCellsource));
					ScrollToLast?.Invoke(ChatMessageCellsource.Count - 1);
					Media.Clear();
				}
				else
				{
					// The last cell is taken to be the local copy added above; giving it the
					// server id lets AppendRemoteMessage skip the echo of this message.
					var lastMessage = ChatMessageCellsource.LastOrDefault();
					if (lastMessage != null)
					{
						lastMessage.ChatMessageId = tosend.ChatMessageId;
					}
				}

				// Broadcasts the new message with the server's message id, chat id and sender.
				await App.SignalR?.InvokeAsync(SignalRMessageHubEvent.NewMessageCreated, new BroadcastNewMessagePayload
				{
					MessageId = tosend.ChatMessageId,
					ChatId = tosend.ChatId,
					SenderId = tosend.CreatedByRecipientId,
					DistrictGuid = _districtIdOfChat,
				});
			}

			HideLoading();
		}
		catch (Exception ex)
		{
			HideLoading();
			App.GlobalLog(ex, "LorvaRel.PageModels.Coach.ChatPageModel.CreateMessage");
		}
	}

	/// <summary>
	/// Returns an empty list when offline or on any error; with OpenOnly it keeps only entries
	/// whose DescriptiveStatus reads "Injury Open".
	/// </summary>
	private async Task<List<InjuryInfo>> GetInjuriesTask(int MainItem_ID, bool OpenOnly = false)
	{
		if (!(await IsInternetAvailableAsync()))
			return new List<InjuryInfo>();

		List<InjuryInfo> resultList = new();
		try
		{
			var apiResponse = await AthleteApiCallCoach.Get().GetInjuryListSummary(CommonHelper.ConvertToString(MainItem_ID), CommonHelper.ConvertToString(_districtIdOfChat));
			if (apiResponse != null)
			{
				resultList = JsonConvert.DeserializeObject<List<InjuryInfo>>(CommonHelper.ConvertToString(apiResponse));
				if (OpenOnly)
				{
					resultList = resultList.Where(i => CommonHelper.AreStringsEqual(i.DescriptiveStatus, "Injury Open")).ToList();
				}
			}
		}
		catch (Exception ex)
		{
			resultList = new();
			App.GlobalLog(ex, "LorvaRel.PageModels.Coach.ChatPageModel.GetInjuriesTask");
		}

		return resultList;
	}

	/// <summary>
	/// The copy carries no server id; CreateMessage fills ChatMessageId in after the post returns.
	/// </summary>
	private void AppendLocalMessage(string text)
	{
		//Append a local copy of the message to the message cell list
		MessageCell m = new MessageCell
		{
			MessageText = text,
			CreatedDate = DateTime.Now,
			IsLeft = false,
			MessageCreatedByName = App.CurrentUser.UserName,
			CreatedByRecipientId = App.CurrentUser.UserGuid
		};
		//Need chatid for attachments, so if its a new chat, it won't be set yet.
		if (!String.IsNullOrEmpty(ChatID))
		{
			m.ChatId = new Guid(ChatID);
		}
		ChatMessageCellsource.Add(m);
		onPropChange(nameof(ChatMessageCellsource));

		// Scrolls only when there is more than one message.
		if (ChatMessageCellsource.Count > 1)
		{
			ScrollToLast?.Invoke(ChatMessageCellsource.Count - 1);
		}

	}

	private Command _videoCallCmd;
	public Command VideoCallCmd
	{
		get
		{
			// Only shows a coming-soon alert.
			return _videoCallCmd ?? (_videoCallCmd = new Command(async void () =>
			{
				await Application.Current.MainPage.DisplayAlert(AppResources.ComingSoon, AppResources.VideoCallIsComingSoon, AppResources.Ok);
			}));
		}
	}

	#region

	private double _utilityRowHeight;
	public double UtilityRowHeight
	{
		get { return _utilityRowHeight; }
		set
		{
			_utilityRowHeight = value;
			onPropChange(nameof(UtilityRowHeight));
		}
	}

	private double _utilityRowWrapperHeight;
	public double UtilityRowWrapperHeight
	{
		get { return _utilityRowWrapperHeight; }
		set
		{
			_utilityRowWrapperHeight = value;
			onPropChange(nameof(UtilityRowWrapperHeight));
		}
	}

	private Command _attachStudentInjuryCmd;
	/// <summary>
	/// With no student it opens the attach-student page with the participants; otherwise it lists
	/// the student's open injuries to attach, which needs currentAthleteMobile.
	/// </summary>
	public Command AttachStudentInjuryCmd
	{
		get
		{
			return _attachStudentInjuryCmd ?? (_attachStudentInjuryCmd =
				new Command(async () =>
				{
					try
					{
						if (!(await IsInternetAvailableAsync()))
							return;

						if (_studentGuid == Guid.Empty)
						{
							var attachstdPage = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.AttachStudentToChatPageModel", ".Coach.AttachStudentToChatPage", true, ChatParticipants, true);
							await Push(attachstdPage);
						}
						else
						{
							ObservableCollection<InjuryInfo> InjuryList = new(await GetInjuriesTask(currentAthleteMobile.MainItem_ID, true));
							var page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.AttachInjuryPageModel", ".Coach.AttachInjuryPage", true, InjuryList, currentAthleteMobile, NewInjuryViewModelFlow.FromChatScreen);
							await Push(page);
						}
					}
					catch (Exception ex)
					{
						App.GlobalLog(ex, "LorvaRel.PageModels.Coach.ChatPageModel.AttachStudentInjuryCmd");
					}
				}));
		}
	}

	/// <summary>
	/// This command is used to attach a selected contact from a list of coach approved providers to the chat.
	/// </summary>
	private Command _attachContactsCmd;
	public Command AttachContactsCmd
	{
		get
		{
			return _attachContactsCmd ?? (_attachContactsCmd =
				new Command(async () =>
				{
					// Coach mode lists approved providers; other modes open recipient selection,
					// which needs an existing chat.
					if (!(await IsInternetAvailableAsync()))
						return;
					
					if (App.CurrentAppMode == AppMode.Coach)
					{
						List<ProviderApproved> providerapproved = await GetApprovedProvidersBySchoolId();

						// Check if we already have a provider in this conversation
						ChatUser firstProvider = this.ChatParticipants.FirstOrDefault(x => x.RecipientType == ChatRecipientType.PROVIDER);

						if (firstProvider != null)
						{
							// Example: if a provider from organisation X already takes part, only
							// providers of X are offered; if that provider is not in the approved
							// list, no filter is applied.
							ProviderApproved providerApprovedRecord = providerapproved.FirstOrDefault(x => x.ProviderGuid == firstProvider.RecipientId);

							if (providerApprovedRecord != null)
							{
								Guid targetProviderOrg = providerApprovedRecord.OrgGuid;

								// Filter the list to only show providers that are in the same organization as that provider
								providerapproved = providerapproved.Where(x => x.OrgGuid == targetProviderOrg).ToList();
							}
						}

						var page = App.ViewFactory.CreatePageWithGrid(AppMode.Coach, ".Coach.SelectProvidersPageModel", ".Coach.SelectProvidersPage", true, _studentGuid == Guid.Empty ? null : currentAthleteMobile,
						NewInjuryViewModelFlow.FromChatScreen, false, providerapproved, null);
						await Push(page);
					}
					else
					{
						// Non-coach users can add recipients only after the chat exists on the
						// server.
						if (string.IsNullOrEmpty(ChatID))
						{
							SimpleAlert(AppResources.PleaseSendThisMessageFirstAdditionalRecipients);
							return;
						}

						var contactPage = App.ViewFactory.CreatePage(AppMode.Health, ".Health.SelectRecipientsForHealthUserPageModel", ".Health.SelectRecipientsForHealthUserPage", true, new object[] { _districtIdOfChat, true });
						await Push(contactPage);
					}
				}));
		}
	}

	/// <summary>
	/// Sends the literal string "null" as the school id when no student is attached; a null
	/// response or any exception yields an empty list.
	/// </summary>
	private async Task<List<ProviderApproved>> GetApprovedProvidersBySchoolId()
	{
		if (!(await IsInternetAvailableAsync()))
			return new List<ProviderApproved>();

		try
		{
			ShowLoading();
			string id = CommonHelper.IsGuidEmpty(_studentGuid) == true ? "null" : CommonHelper.ConvertToString(currentAthleteMobile.School_ID);
			var result = await ChatApiCallCoach.Get().GetApprovedProvidersBySchoolIdWithDistrictGuid(id, _districtIdOfChat);
			HideLoading();
			return result != null ? JsonConvert.DeserializeObject<List<ProviderApproved>>(CommonHelper.ConvertToString(result)) : new List<ProviderApproved>();
		}
		catch (Exception)
		{
			HideLoading();
			return new List<ProviderApproved>();
		}
	}

	#endregion

	#region TopbarIntegration

	private string _schoolName = string.Empty;
	/// <summary>
	/// Cache for ArrowClicked, so the athlete detail is fetched only once per page model.
	/// </summary>
	private AthleteDetail _AthleteDetail;

	private double _studentNameHeight;
	public double StudentNameHeight
	{
		get { return _studentNameHeight; }
		set
		{
			_studentNameHeight = value;
			onPropChange(nameof(StudentNameHeight));
		}
	}

	private double _studentNameFontSize;
	public double StudentNameFontSize
	{
		get
		{
			return _studentNameFontSize;
		}
		set
		{
			_studentNameFontSize = value;
			onPropChange(nameof(StudentNameFontSize));
		}
	}

	/// <summary>
	/// Makes two calls: the mini record feeds StudentInfo for the header, and the detail record
	/// becomes App.SelectedAthlete and currentAthleteMobile.
	/// </summary>
	public async Task GetStudentData(Guid athlete, string injurtGuid = null)
	{
		if (!(await IsInternetAvailableAsync()))
			return;

		ShowStudentInfoStack = true;
		//get athlete mini data
		var apiAthleteMini = await AthleteApiCallCoach.Get().GetAthleteAndInjuryMini(injurtGuid, CommonHelper.ConvertToString(athlete), CommonHelper.ConvertToString(_districtIdOfChat));
		if (apiAthleteMini != null)
		{
			var studentMini = JsonConvert.DeserializeObject<AthleteAndInjuryMini>(CommonHelper.ConvertToString(apiAthleteMini));
			StudentInfo = studentMini;
		}

		// get athlete detail.

		var apiAthlete = await AthleteApiCallCoach.Get().GetAthleteDetailByGuid(CommonHelper.ConvertToString(athlete), CommonHelper.ConvertToString(_districtIdOfChat));
		if (apiAthlete != null)
		{
			var athleteDetail = JsonConvert.DeserializeObject<AthleteDetail>(CommonHelper.ConvertToString(apiAthlete));

			// App.SelectedAthlete is shared state; opening this chat replaces whatever athlete was
			// selected before.
			App.SelectedAthlete = new AthleteMobile
			{
				ID = athleteDetail.ID,
				MainItem_ID = athleteDetail.MainItem_ID,
				SID = athleteDetail.SID,
				Name = athleteDetail.FirstName,
				LastName = athleteDetail.LastName,
				Gender = athleteDetail.Gender,
				Grade = athleteDetail.Grade,
				School = athleteDetail.SchoolName,
				School_ID = athleteDetail.SchoolId,
				DoB = athleteDetail.Birthdate,
				AthleteGuid = athleteDetail.AthleteGuid
			};
			currentAthleteMobile = App.SelectedAthlete;
		}
	}

	/// <summary>
	/// Fills the header from StudentInfo and the recorded health action, and switches between the
	/// injury and no-injury layouts.
	/// </summary>
	public void RefreshStudentBubleThing()
	{
		// Example: a 20-character name uses font size 16; a name of 16 characters or fewer uses
		// 28.
		if (StudentInfo.Name.Length > 16)
		{
			StudentNameFontSize = 16;
		}
		else
		{
			StudentNameFontSize = 28;
		}

		StudentName = StudentInfo.Name;
		StudentDOB = StudentInfo.DoBToString;
		StudentSID = StudentInfo.SID;
		SchoolName = currentAthleteMobile?.School;

		ParentalConsentDisplay = _haveParentalConsent ? "Yes" : "No";

		// NULL shows the waiting-for-action state instead of a display text; CUSTOM_ACTION shows
		// the free text.
		switch (_healthActionTaken)
		{
			case HealthAction.ADULT_CONTACT_STUDENT_TO_BE_SEEN:
				HealthActionDisplay = AppResources.ParentContactedStudentToBeSeen;
				break;

			case HealthAction.ADULT_CONTACT_STUDENT_TO_NOT_BE_SEEN:
				HealthActionDisplay = AppResources.ParentContactedStudentToNotBeSeen;
				break;

			case HealthAction.NO_ADULT_CONTACT_STUDENT_TO_NOT_BE_SEEN:
				HealthActionDisplay = AppResources.NoParentContactedStudentToNotBeSeen;
				break;

			case HealthAction.NULL:
				ShowWaitingForAction = true;
				ShowHealthSubtitle = false;
				break;
			case HealthAction.CUSTOM_ACTION:
				HealthActionDisplay = CustomHealthAction;
				break;
		}

		// A non-null InjuryGuid selects the injury layout and blocks attaching another injury.
		if (StudentInfo.InjuryGuid != null)
		{
			// Parsing relies on the current culture, and ToShortDateString and ToShortTimeString
			// format with it too.
			var datetime = DateTime.Parse(CommonHelper.ConvertToString(StudentInfo.DateTimeOfInjury));
			var date = datetime.ToShortDateString();
			var time = datetime.ToShortTimeString();

			HasInjury = true;
			NoInjury = false;
			DateofInjury = date;
			TimeofInjury = time;
			BodySites = StudentInfo.BodySide;
			AnatomicalSite = StudentInfo.AnatomicalSite;
			InjuryTypes = StudentInfo.InjuryType;
			Observations = StudentInfo.Observation;
			Palpations = StudentInfo.Palpation;
			InjuryStatus = StudentInfo.InjuryStatus;
			GuardianName = StudentInfo.Guardian1Name;
			GuardianPhone = StudentInfo.Guardian1PhoneNumber;
			EnabledAttachInjury = false;
		}
		else
		{
			// Without an injury, attaching one is allowed only in Coach mode, and the
			// health-action menu and waiting state are hidden.
			HasInjury = false;
			NoInjury = true;
			EnabledAttachInjury = App.CurrentAppMode == AppMode.Coach;
			ShowHealthActionMenu = false;
			ShowWaitingForAction = false;
			ShowHealthSubtitle = true;
		}
	}

	/// <summary>
	/// Free text used with CUSTOM_ACTION: ProcessChat loads it from the chat, SubmitHealthActionCmd
	/// sends it, and the header displays it.
	/// </summary>
	public string CustomHealthAction { get => _customHealthAction; set { _customHealthAction = value; onPropChange(nameof(CustomHealthAction)); } }
	private string _customHealthAction;
	public bool ShowCustomHealthEntry { get => _showCustomHealthEntry; set { _showCustomHealthEntry = value; onPropChange(nameof(ShowCustomHealthEntry)); } }
	private bool _showCustomHealthEntry;
	public bool SubmitHealthActionEnabled { get => _submitHealthActionEnabled; set { _submitHealthActionEnabled = value; onPropChange(nameof(SubmitHealthActionEnabled)); } }
	private bool _submitHealthActionEnabled;
	public string HealthActionRequiredLabelText { get => _healthActionRequiredLabelText; set { _healthActionRequiredLabelText = value; onPropChange(nameof(HealthActionRequiredLabelText)); } }
	private string _healthActionRequiredLabelText = AppResources.Select;

	private Command _selectHealthAction;

	public Command SelectHealthAction
	{
		get
		{
			return _selectHealthAction ?? (_selectHealthAction = new Command(async () =>
			{
				await HealthActionTask();
			}));
		}
	}

	/// <summary>
	/// Offers four action descriptions; a choice other than Cancel is mapped back to its enum value
	/// by comparing GetDescription(v) with the chosen text.
	/// </summary>
	public async Task HealthActionTask()
	{
		var actions = new[] {
				StaticHelpers.GetDescription(HealthAction.ADULT_CONTACT_STUDENT_TO_BE_SEEN),
				StaticHelpers.GetDescription(HealthAction.ADULT_CONTACT_STUDENT_TO_NOT_BE_SEEN),
				StaticHelpers.GetDescription(HealthAction.NO_ADULT_CONTACT_STUDENT_TO_NOT_BE_SEEN),
				StaticHelpers.GetDescription(HealthAction.CUSTOM_ACTION)
			};
		string action = await Application.Current.MainPage.DisplayActionSheet(AppResources.HealthAction, AppResources.Cancel, null, actions);
		if (!CommonHelper.AreStringsEqual(action, AppResources.Cancel))
		{
			// If no description matches, FirstOrDefault yields default(HealthAction), whose int is
			// 0, and SelectedAction then disables submitting.
			var _action = Enum.GetValues(typeof(HealthAction)).Cast<HealthAction>().FirstOrDefault(v => StaticHelpers.GetDescription(v) == action);
			SelectedAction = new IDValuePair() { ID = (int)_action, Value = action };
			HealthActionRequiredLabelText = action;
		}
	}

	private bool _showHealthActonText = true;

	private int _itemSpacing = -10;
	public int ItemSpacing { get => _itemSpacing; set { _itemSpacing = value; onPropChange(nameof(ItemSpacing)); } }

	IDValuePair _selectedAction;
	/// <summary>
	/// ID 0 disables submit and ID 4 shows the custom text entry; the panel heights are recomputed
	/// on every change.
	/// </summary>
	public IDValuePair SelectedAction
	{
		get { return _selectedAction; }
		set
		{
			if (value.ID == 0)
			{
				SubmitHealthActionEnabled = false;
			}
			else
			{
				SubmitHealthActionEnabled = true;
			}
			_selectedAction = value;
			ShowCustomHealthEntry = (value.ID == 4) ? true : false;
			// Not awaited, but the method finishes synchronously because it contains no await.
			ProccessStudentInfoCellHeight();
			onPropChange(nameof(SelectedAction));
		}
	}

	ObservableCollection<IDValuePair> _healthActions;
	public ObservableCollection<IDValuePair> HealthActions { get { return _healthActions; } set { _healthActions = value; onPropChange(nameof(HealthActions)); } }

	public bool ShowHealthActonText
	{
		get { return _showHealthActonText; }
		set
		{
			_showHealthActonText = value;
			onPropChange(nameof(ShowHealthActonText));
		}
	}

	private bool _showHealthActionMenu;

	public bool ShowHealthActionMenu
	{
		get { return _showHealthActionMenu; }
		set
		{
			_showHealthActionMenu = value;
			onPropChange(nameof(ShowHealthActionMenu));
		}
	}

	private bool _enabledAttachInjury;

	public bool EnabledAttachInjury
	{
		get { return _enabledAttachInjury; }
		set
		{
			_enabledAttachInjury = value;
			onPropChange(nameof(EnabledAttachInjury));
		}
	}

	private bool _editHealthActionEnabled;

	// whether from context option edit health Action menu button enabled
	public bool EditHealthActionEnabled
	{
		get { return _editHealthActionEnabled; }
		set
		{
			_editHealthActionEnabled = value;
			onPropChange(nameof(EditHealthActionEnabled));
		}
	}

	// show the waiting for school action text on the record; it also changes the subtitle text.
	private bool _showWaitingForAction;

	public bool ShowWaitingForAction
	{
		get { return _showWaitingForAction; }
		set
		{
			_showWaitingForAction = value;
			onPropChange(nameof(ShowWaitingForAction));
		}
	}

	private bool _showHealthSubtitle = true;

	public bool ShowHealthSubtitle
	{
		get { return _showHealthSubtitle; }
		set
		{
			_showHealthSubtitle = value;
			onPropChange(nameof(ShowHealthSubtitle));
		}
	}

	AthleteDetail _athlete;
	public AthleteDetail AthleteInfo
	{
		get
		{
			return _athlete;
		}
		set
		{
			_athlete = value;
			onPropChange(nameof(AthleteInfo));
		}
	}

	Command _arrowClicked;
	/// <summary>
	/// Loads all of the student's injuries, then opens the student overview: the Athlete tab when
	/// there is no injury, or the Health tab focused on this chat's injury.
	/// </summary>
	public Command ArrowClicked
	{
		get
		{
			return _arrowClicked ?? (_arrowClicked =
				new Command(async () =>
				{
					if (!(await IsInternetAvailableAsync()))
						return;

					try
					{
						ShowLoading();
						
						List<InjuryInfo> injuries = await GetInjuriesTask(currentAthleteMobile.MainItem_ID);
						// The loading indicator is hidden before the athlete detail fetch, so that
						// call runs without it.
						HideLoading();
						if (!HasInjury) // do not show health info
						{
							if (_AthleteDetail == null)
							{
								var athletedetails = await AthleteApiCallCoach.Get().GetAthleteDetail(CommonHelper.ConvertToString(currentAthleteMobile.ID), CommonHelper.ConvertToString(_districtIdOfChat));
								if (athletedetails != null)
								{
									_AthleteDetail = JsonConvert.DeserializeObject<AthleteDetail>(CommonHelper.ConvertToString(athletedetails));
								}
							}

							var studentoverviewVM = new NewStudentOverviewPageModel(StudentInfo, StudentTabViewType.Athlete, null, null,  default(Guid), false, _AthleteDetail, _districtIdOfChat);
							var studentoverview = new NewStudentOverviewPage() { BindingContext = studentoverviewVM };

							if (Application.Current.MainPage != null)
							{
								await Application.Current.MainPage.Navigation.PushAsync(studentoverview);
							}
						}
						else
						{
							// Guid.Parse throws FormatException when the string form is not a
							// GUID; the catch below logs it.
							var injuryDetailGuid = Guid.Parse(CommonHelper.ConvertToString(StudentInfo.InjuryGuid));

							var studentoverviewVM = new NewStudentOverviewPageModel(StudentInfo, StudentTabViewType.Health, null, injuries, injuryDetailGuid,true, null, _districtIdOfChat);
							var studentoverview = new NewStudentOverviewPage() { BindingContext = studentoverviewVM };

							if (Application.Current.MainPage != null)
							{
								await Application.Current.MainPage.Navigation.PushAsync(studentoverview);
							}
						}
					}
					catch (Exception ex)
					{
						HideLoading();
						App.GlobalLog(ex, "LorvaRel.PageModels.Coach.ChatPageModel.ArrowClicked");
					}
				}));
		}
	}

	Command _hyperLinkCommand;
	public Command HyperLinkCommand
	{
		get
		{
			return _hyperLinkCommand ?? (_hyperLinkCommand = new Command(() =>
			{
				HyperLinkTapHandler();
			}));
		}
	}

	/// <summary>
	/// Opens the dialer with a tel: URI built from GuardianPhone; OpenAsync is not awaited.
	/// </summary>
	private void HyperLinkTapHandler()
	{
		try
		{
			Microsoft.Maui.ApplicationModel.Launcher.OpenAsync($"tel:{GuardianPhone}");
		}
		catch (Exception ex)
		{
			App.GlobalLog(ex, "LorvaRel.PageModels.Coach.ChatPageModel.HyperLinkTapHandler");
		}
	}

	private Command _submitHealthActionCmd;
	/// <summary>
	/// The server must answer with the string "success". Only then is the action posted as a chat
	/// message, stored locally, and the menu replaced by the refreshed text.
	/// </summary>
	public Command SubmitHealthActionCmd
	{
		get
		{
			return _submitHealthActionCmd ?? (_submitHealthActionCmd =
				new Command(async () =>
				{
					try
					{
						if (!(await IsInternetAvailableAsync()))
							return;

						var apiResult = await ChatApiCallCoach.Get().UpdateHealthActionRequired(SelectedAction.ID, ChatID, CommonHelper.ConvertToString(_districtIdOfChat), CustomHealthAction);
						if (apiResult != null)
						{
							string result = CommonHelper.ConvertToString(apiResult);
							if (CommonHelper.AreStringsEqual(result, "success"))
							{
								// Example: custom text "Sent home" is posted as "Health Action:
								// Sent home"; other actions post their description.
								var temp = SelectedAction.ID == (int)HealthAction.CUSTOM_ACTION ? CustomHealthAction : SelectedAction.Value;
								
								await CreateMessage("Health Action: " + temp);

								// Updated after the message is sent, and before
								// RefreshStudentBubleThing, which reads it for the display text.
								_healthActionTaken = (HealthAction)SelectedAction.ID;
								ShowHealthActionMenu = false;
								ShowHealthActonText = true;
								ShowCustomHealthEntry = false;
								RefreshStudentBubleThing();
							}
						}
						else
						{
							SimpleAlert(AppResources.ErrorWhileSubmittingAction);
						}
					}
					catch (Exception ex)
					{
						App.GlobalLog(ex, "LorvaRel.PageModels.Coach.ChatPageModel.SubmitHealthActionCmd");
						SimpleAlert(AppResources.ErrorWhileSubmittingAction);
					}
				}));
		}
	}

	Command _editHealthActionCmd;
	/// <summary>
	/// Reopens the menu preset to the recorded action, then prompts for a new choice.
	/// </summary>
	public Command EditHealthActionCmd
	{
		get
		{
			return _editHealthActionCmd ?? (_editHealthActionCmd = new Command(async void () =>
			{
				try
				{
					ShowHealthActionMenu = true;
					ShowHealthActonText = false;
					SelectedAction = new IDValuePair()
					{
						ID = (int)_healthActionTaken,
						Value = StaticHelpers.GetDescription(_healthActionTaken)
					};
					HealthActionRequiredLabelText = StaticHelpers.GetDescription(_healthActionTaken);
					await HealthActionTask();
				}
				catch (Exception ex)
				{
					App.GlobalLog(ex, "LorvaRel.PageModels.Coach.ChatPageModel.EditHealthActionCmd");
				}
			}));
		}
	}

	private Command _backButtonCmd;
	/// <summary>
	/// Needs internet even to leave. An existing chat is marked read and the main page is switched
	/// to the message list; in Coach mode that switch happens only when AllowHealthMessenger is
	/// set. A chat that was never created is just popped.
	/// </summary>
	public Command BackButtonCmd
	{
		get
		{
			return _backButtonCmd ?? (_backButtonCmd =
				new Command(async () =>
				{
					if (!(await IsInternetAvailableAsync()))
						return;

					if (IsFromMessageList)
					{
						Pop();
						return;
					}

					if (ChatID != null)
					{
						await ChatApiCallCoach.Get().MarkChatAsRead(ChatID, CommonHelper.ConvertToString(_districtIdOfChat));

						if (App.CurrentAppMode == AppMode.Coach)
						{
							if (App.CurrentUser.AllowHealthMessenger)
								App.SwitchCoachMainPage(CoachPageType.HealthMsg);
						}
						else
						{
							App.SwitchHealthMainPage(CoachPageType.HealthMsg);
						}
					}
					else
					{
						Pop();
					}
				}));
		}
	}

	/// <summary>
	/// Returns true only when the server answers "success"; it then stores consent and the student,
	/// reloads student data and refreshes the header. It returns false when offline, on a null
	/// response or on any other answer.
	/// </summary>
	public async Task<bool> AttachStudentToChat(Guid studentid, bool parentConsent)
	{
		if (!(await IsInternetAvailableAsync()))
			return false;

		var apiChatUpdate = await ChatApiCallCoach.Get().AttachStudentToGeneralChat(ChatID, CommonHelper.ConvertToString(studentid), CommonHelper.ConvertToString(_districtIdOfChat), CommonHelper.ConvertToString(parentConsent));
		if (apiChatUpdate != null)
		{
			string result = CommonHelper.ConvertDynamicToString(apiChatUpdate);
			if (CommonHelper.AreStringsEqual(result, "success"))
			{
				_haveParentalConsent = parentConsent;
				_studentGuid = studentid;
				await GetStudentData(studentid);
				RefreshStudentBubleThing();
				return true;
			}
			else
				return false;
		}

		return false;
	}

	#endregion TopbarIntegration

}
