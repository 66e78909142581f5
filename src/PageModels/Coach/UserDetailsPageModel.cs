/*
 * View model for a coach screen that shows one user's details, identified by the Guid passed to
 * the constructor. Callers choose one of two loaders. GetProvidersDetials fetches a provider
 * record and fills the specialty, experience, location, contact and picture properties.
 * GetHealthDetials fetches a smaller record holding name, phone, email and access level. Each
 * loader first sets ShowProvider and ShowHealth so only one section is visible, then assigns
 * bindable properties that raise change notifications; failures are logged and swallowed, so
 * anything assigned before the failure keeps its value.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.AspNetCore.Http.Connections;
using Newtonsoft.Json;
using LorvaRel.Objects;
using RalriVio.CoachApiCall;
using RalriVio.Helpers;
using RalriVio.PageModels.Shared;

namespace RalriVio.PageModels.Coach;
public class UserDetailsPageModel : BasePageModel
{

    /// <summary>
    /// Passes false to the base constructor and marks the page as non-root, with a title instead of
    /// a logo; PageTitle is assigned again from FullName once a loader has fetched the name.
    /// </summary>
    public UserDetailsPageModel(Guid userGuid) : base(false)
    {
        IsNotRootPage = true;
        ShowLogo = false;
        ShowTitle = true;
        PageTitle = FullName;
        User = userGuid;

    }

    private Guid _user;

    public Guid User
    {
        get => _user;
        set { _user = value; onPropChange(nameof(User)); }
    }
    private Provider _provider;

    public Provider ProviderUser
    {
        get => _provider;
        set { _provider = value; onPropChange(nameof(ProviderUser)); }
    }
    private string _profilePicture;

    public string ProfilePicture
    {
        get => _profilePicture;
        set { _profilePicture = value; onPropChange(nameof(ProfilePicture)); }
    }


    private string _fullName;

    public string FullName
    {
        get => _fullName;
        set { _fullName = value; onPropChange(nameof(FullName)); }
    }
   

    private string _role;

    public string Role
    {
        get => _role;
        set { _role = value; onPropChange(nameof(Role)); }
    }

    /// <summary>
    /// Plain auto-property with no change notification, so a binding to it will not refresh when
    /// GetProvidersDetials sets it.
    /// </summary>
    public int? PrimnarySpecality { get; private set; }

    private bool _showProvider;

    public bool ShowProvider
    {
        get => _showProvider;
        set { _showProvider = value; onPropChange(nameof(ShowProvider)); }
    }

    private bool _showHealth;

    public bool ShowHealth
    {
        get => _showHealth;
        set { _showHealth = value; onPropChange(nameof(ShowHealth)); }
    }

    private string _subSpecality;

    public string SubSpecality
    {
        get => _subSpecality;
        set { _subSpecality = value; onPropChange(nameof(SubSpecality)); }
    }

    private int _numberofYear;

    public int NumberofYear
    {
        get => _numberofYear;
        set { _numberofYear = value; onPropChange(nameof(NumberofYear)); }
    }

    private string _primnaryLocation;

    public string PrimnaryLocation
    {
        get => _primnaryLocation;
        set { _primnaryLocation = value; onPropChange(nameof(PrimnaryLocation)); }
    }

    private string _fullAddress;
    public string FullAddress
    {
        get => _fullAddress;
        set { _fullAddress = value; onPropChange(nameof(FullAddress)); }  
    }

    private string _email;
    public string Email
    {
        get => _email;
        set { _email = value; onPropChange(nameof(Email)); }
    }
    private string _phone;
    public string Phone
    {
        get => _phone;
        set { _phone = value; onPropChange(nameof(Phone)); }
    }

    
    private UriImageSource _FileUrl;
    public UriImageSource FileUrl
    {
        get => _FileUrl;
        set { _FileUrl = value;
            onPropChange(nameof(FileUrl));
        }
    }

    /// <summary>
    /// Get user details
    /// </summary>
    public async Task GetProvidersDetials()
    {
        try
        {
            // The flags are set before the request, so the provider section is shown even if the
            // call returns null or throws.
            ShowProvider = true;
            ShowHealth = false;

            var response = await UserApiCallCoach.Get().Provider(User);

            // A null response leaves every detail property unchanged.
            if (response != null)
            {
                string sub = string.Empty;

                ProviderUser = JsonConvert.DeserializeObject<Provider>(CommonHelper.ConvertToString(response));

                ProfilePicture = ProviderUser.ProfilePictureUrlSafe ?? string.Empty;
                FullName = ProviderUser.FirstName + " " + ProviderUser.LastName;
                Role = CommonHelper.ConvertToString(ProviderUser.RoleType);
                PrimnarySpecality = ProviderUser.PrimarySpecialtyId;

                // Builds a comma list: specialties "A" and "B" give "A, B, ", then Trim gives "A,
                // B," and TrimEnd gives "A, B"; an empty list gives an empty string.
                foreach (var item in ProviderUser.SecondarySpecialties)
                {
                    sub = sub + item.SpecialtyName + ", ";
                }

                sub = sub.Trim();
                SubSpecality = sub.TrimEnd(',');

                NumberofYear = ProviderUser.YearsOfExperience;

                PrimnaryLocation = ProviderUser.OrgName;
                // Joins the parts as "Address Address2, City, State, ZipCode", so an empty
                // Address2 still leaves its separating space before the comma.
                FullAddress = ProviderUser.Address + " " + ProviderUser.Address2 + ", " + ProviderUser.City + ", " + ProviderUser.State + ", " + ProviderUser.ZipCode;

                Email = ProviderUser.Email;
                Phone = ProviderUser.PhoneNumber;


                PageTitle = FullName;

                 // Must run after ProviderUser and ProfilePicture are set, because the picture
                 // address is built from both.
                 await GetProfilePic();

               
            }
        }
        catch (Exception ex)
        {
            // The exception is logged under a name built from constants and not rethrown, so
            // callers of this method never see a failure.
            App.GlobalLog(ex, NewRelicConstant.USER_DETAILS_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_PROVIDERS_DETAILS);
        }
    }


    public async Task GetHealthDetials()
    {
        try
        {
            ShowProvider = false;
            ShowHealth = true;

            var response = await UserApiCallCoach.Get().Info(User);

            if (response != null)
            {
                // Reads a smaller record with lower-case member names and fills only name, phone,
                // email and role; provider-only properties keep their earlier values.
                var provider = JsonConvert.DeserializeObject<object>(CommonHelper.ConvertToString(response));

                FullName = provider.firstName + " " + provider.lastName;
                Phone = provider.cellPhone;
                Email = provider.email;
                Role = provider.accessLevel;

                PageTitle = FullName;
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.USER_DETAILS_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_HEALTH_DETAILS);
        }
    }

    /// <summary>
    /// Get Profile Picture
    /// </summary>
    public async Task GetProfilePic()
    {
        try
        {
            // With no picture name, FileUrl is left as it was and no image source is built.
            if (!string.IsNullOrEmpty(ProfilePicture))
            {
                // The address combines a fixed base, the provider endpoint, the picture segment,
                // the organization Guid and the picture file name, separated by slashes.
                FileUrl = new Microsoft.Maui.Controls.UriImageSource
                {
                    Uri = new Uri("https://api.sportsapp.example/mobileapiv41/" + CoachApiCall.CoachEndpoints.UserEndPointCoach.USER_PROVIDER + CoachAttribute.SLASH +CoachAttribute.PICTURE + CoachAttribute.SLASH + CommonHelper.ConvertToString(ProviderUser.OrgGuid) + "/" + CommonHelper.ConvertToString(ProfilePicture)),
             
                };
            }
        }
        catch (Exception ex)
        {
            App.GlobalLog(ex, NewRelicConstant.USER_DETAILS_PAGEMODEL + NewRelicConstant.DOT + NewRelicConstant.GET_PROFILE_PIC);
        }
    }
}
