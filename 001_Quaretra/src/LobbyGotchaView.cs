namespace Quaretra
{
    /// <summary>
    /// Lobby button for the free card pack ad; shown only while one is offered.
    /// </summary>
    public class LobbyGotchaView : View
    {
        public class Param
        {
            public bool isShow;
        }

        public void Refresh(Param p)
        {
            gameObject.SetActive(p.isShow);
        }
    }
}
