/*
 * Reads the signed-in user's identity record. Absent from the first commit; written from
 * UserInfoManager, which implements it.
 */
namespace Belridor.Gulliver.Infrastructure.Services.myBelridorService.UserProfile;

internal interface IUserInfoManager
{
    UserInfoDTO GetUserInfo();
}
