using Quaretra.Network.Model.Entity;
using Ext.Unity3D.Cdn;

namespace Quaretra
{
    /// <summary>
    /// 사용자 정보.
    /// </summary>
    public class User
    {
        /// <summary>
        /// 생성자.
        /// </summary>
        public User() { }

        /// <summary>
        /// 사용자 엔티티를 수용하는 생성자.
        /// </summary>
        /// <param name="entity"></param>
        public User(IUser entity)
        {
            // The same path as SetEntity, so entity must not be null.
            SetEntity(entity);
        }

        /// <summary>
        /// 사용자 엔티티.
        /// </summary>
        public IUser Entity { get; private set; }

        /// <summary>
        /// 사용자 식별 번호(objectId).
        /// </summary>
        public long ObjectId { get { return (null != Entity) ? Entity.objectId : -1; } }

        /// <summary>
        /// 사용자 닉네임.
        /// </summary>
        public string Name { get { return (null != Entity) ? Entity.nickname : string.Empty; } }

        /// <summary>
        /// 사용자 레벨.
        /// </summary>
        public int Level { get { return (null != Entity) ? Entity.level : 1; } }

        /// <summary>
        /// 사용자 소개 메시지(상태 메시지).
        /// </summary>
        public string ConditionMessage { get { return (null != Entity) ? Entity.conditionMessage : string.Empty; } }
        /// <summary>
        /// 사용자 국적 번호.
        /// </summary>
        public short NationCode { get { return (Entity != null && Entity.nationCode.HasValue) ? Entity.nationCode.Value : (short)-1; } }

        /// <summary>
        /// 사용자가 선택한 국가.
        /// </summary>
        public NationDataWrapper.Data NationData { get; private set; }

        /// <summary>
        /// 사용자가 선택한 국가. 아이콘(작은 이미지).
        /// </summary>
        public WWWFile.DownloadPath NationImagePath { get { return (null != NationData) ? NationData.IconImagePath : null; } }

        /// <summary>
        /// 프로필 식별자(ProfileId).
        /// </summary>
        public long ProfileCode { get { return (Entity != null && Entity.profileCode.HasValue) ? Entity.profileCode.Value : (long)-1; } }

        /// <summary>
        /// 프로필.
        /// </summary>
        public ProfileDataWrapper.Data ProfileData { get; private set; }

        /// <summary>
        /// 프로필 정보. 아이콘(작은 이미지).
        /// </summary>
        public WWWFile.DownloadPath ProfileImagePath { get { return (null != ProfileData) ? ProfileData.IconImagePath : null; } }

        /// <summary>
        /// 선호하는 카드 정보.
        /// </summary>
        public Card FavoriteCard { get; private set; }

        /// <summary>
        /// 사용자 엔티티를 설정합니다.
        /// </summary>
        /// <param name="entity">사용자 엔티티.</param>
        public void SetEntity(IUser entity)
        {
            // Entity must be set first, because NationCode and ProfileCode read from it.
            Entity = entity;
            NationData = NationDataWrapper.GetData(NationCode);
            ProfileData = ProfileDataWrapper.GetData(ProfileCode);            

            // Throws when entity is null, even though the getters above tolerate a null Entity.
            FavoriteCard = new Card(entity.favoriteCard);

        }

        public void Preload(string key)
        {
			PreloadControl.AddDownloadPath(key, NationImagePath);
			PreloadControl.AddDownloadPath(key, ProfileImagePath);

            FavoriteCard.Preload(key, false);
        }
    }
}
