using System;
using System.Runtime.InteropServices;

namespace SVModule
{ 
/// <summary>
/// Holds one value of up to 8 bytes, XOR-encoded in one of five slots, moving to another slot on
/// writes, with an optional XOR checksum to detect outside edits.
/// </summary>
public class CSecureVarBase
{
    //================================
    //	member variables
    //================================
    // 변수 타입 (typeof() 로 사용할 수 있는 값)
    public int m_nDataType;				

    // 현재 데이타 배열의 인덱스
    protected int m_nActiveIndex;

    // 임시 Garbage 인덱스
    protected int m_nOldIndex;

    // 변수 타입에 따른 사이즈
    protected int m_nTypeSize;


    // 데이타 인코딩용 XOR 키
    protected byte[] m_abyDataXorKey;			

    // 검사값 인코딩용 XOR 키
    protected byte m_byVerifXorKey;				



    // 데이타 저장 영역
    protected DATA_STRG[] m_pstStrg;			

    // 검사값
    protected byte[] m_acVerifyStorage;	



    // Random Number Generator
    protected WellRng m_WellRng;


    //================================
    //	method definition
    //================================
    public CSecureVarBase() { }

    /// <summary>
    /// 변수 초기화. 메모리보호 변수 생성자에서 변수 초기화 때 호출.
    /// </summary>
    /// <param name="t">형식</param>
    protected void Initialize(Type t)
    {
        // Runs for every new variable, so each construction re-picks the shared generator position
        // before keys are drawn.
        WellRng.WELLINIT();

        // 타입에 따른 저장 크기 설정
        if (t.Equals(typeof(System.Boolean))) {
            // Marshal.SizeOf gives 4 for bool and 1 for char, so these are fixed to their managed
            // sizes.
            m_nTypeSize = 1;
        }
        else if (t.Equals(typeof(System.Char))) {
            m_nTypeSize = 2;
        }
        else {
            // Other types use their marshaled size, e.g. 4 for int, 8 for long or double.
            m_nTypeSize = System.Runtime.InteropServices.Marshal.SizeOf(t);
        }

        // 저장공간의 인덱스 초기화
        m_nActiveIndex = 0;
        m_nOldIndex = 0;

        // 보호 XOR 키 초기화
        m_abyDataXorKey = new byte[8];
        for (int i = 0; i < 8; ++i) {
            // One key byte per storage byte, each in 0..255 inclusive.
            m_abyDataXorKey[i] = (byte)GetRandom(0, 255);
        }

        // 검사값 XOR 키 초기화
        m_byVerifXorKey = (byte)GetRandom(0, 255);

        // 보호변수 실제 저장 영역 초기화
        AllocMem();

        // 저장공간과 가비지공간 초기화
        SetMemInit(m_nTypeSize);
    }

    /// <summary>
    /// 최저, 최대값 사이의 int형의 난수 생성 (최저값, 최대값 포함)
    /// 최대값보다 큰 32bit int형 난수는 최대값으로 나머지 연산 후 최저값을 한다
    /// </summary>
    /// <param name="nMin">최소값</param>
    /// <param name="nMax">최대값</param>
    /// <returns>int 형 난수</returns>
    protected int GetRandom(int nMin, int nMax)
    {
        // 2015.04.15 랜덤 생성 방법 변경
        // 보안 강화를 위해 기존 UnityEngine.Random 사용에서
        // well512의 난수 생성 알고리즘을 사용한다.
        return (int)( ( WellRng.WELLRNG512() % ( nMax - nMin + 1 ) ) + nMin );
    }

    /// <summary>
    /// 시스템 틱 가져옴
    /// </summary>
    /// <returns>typeof(int)</returns>
    protected int GetTickTime()
    {
        return System.Environment.TickCount;
    }
    /// <summary>
    /// 변수 초기화
    /// 5개의 저장소를 만든다.
    /// </summary>
    /// <returns>성공 여부</returns>
    protected bool AllocMem() {
        // Each slot has 8-byte storage and garbage buffers, so types over 8 bytes cannot be held.
        m_pstStrg = new DATA_STRG[5];

        for (int i = 0; i < 5; ++i) {
            m_pstStrg[i].acStorage = new byte[8];
            m_pstStrg[i].acGarbage = new byte[8];
        }

        m_acVerifyStorage = new byte[8];

        return true;
    }

    /// <summary>
    /// 저장소, 가비지 저장소 값 초기화
    /// </summary>
    /// <param name="nTypeSize"></param>
    protected void SetMemInit(int nTypeSize)
    {
        // Types over 8 bytes leave the slots unfilled and no initial write happens.
        if (m_pstStrg == null || nTypeSize > 8) {
            return;
        }

        // 난수값 저장,가비지 
        // 초기 5개 보호 메모리블록 초기화
        for (int i = 0; i < 5; ++i) {
            for (int j = 0; j < nTypeSize; ++j) {

                // Storage and garbage start with the same random bytes, so a vacated slot reverts
                // to noise.
                byte val = (byte)GetRandom(0, 255);
                // 난수 값을 할당.
                m_pstStrg[i].acStorage[j] = val;
                m_pstStrg[i].acGarbage[j] = val;
            }
        }

        // 첫 번째 보호 메모리를 활성화.
        m_pstStrg[0].bActive = true;

        // 8바이트 공간으로 SetValue로 저장.
        byte[] temp = new byte[8];
        // Writes an encoded zero so Get before any Set decodes to zero.
        this.SetValue(temp, temp.Length);
    }

    /// <summary>
    /// 데이터 저장 인덱스를 얻기 (현재 저장 index, 저장소 index)
    /// </summary>
    /// <param name="nIndex">바꿀 인덱스</param>
    /// <param name="nOldIndex">예전 인덱스</param>
    protected void GetStrgIndexToSave(out int nIndex, out int nOldIndex)
    {
        // 저장 인덱스 초기화.
        nIndex = 0;
        nOldIndex = 0;

        // 현재 활성화 되어 있는 저장소를 기억.
        int nCurrentActiveIndex = GetCurrentStrgIndex();

        // 
        // 인덱스가 정해진 회수만큼 중복되지 않도록 검사하여
        // 다음 저장소를 설정.
        // "m_nOldIndex"에 이전 저장소의 인덱스를 설정.
        //  

        int nLoop = 0;
        int nRandomIndex = 0;
        // Up to ten draws for a slot unlike both the current and previous ones; if all fail, the
        // last draw is used even if it equals the current slot.
        while(++nLoop <= 10)
        {
            nRandomIndex = GetRandom(0, 5-1);

            if( nRandomIndex != nCurrentActiveIndex && 
                nRandomIndex != m_nOldIndex) {
                break;
            }
        }

        // Remembers the slot being left so the next write avoids it too.
        m_nOldIndex = nCurrentActiveIndex;

        nOldIndex = nCurrentActiveIndex;
        nIndex = nRandomIndex;
    }

    /// <summary>
    /// 현재 활성화된 저장소의 인덱스 찾아냄
    /// </summary>
    /// <returns>index</returns>
    protected int GetCurrentStrgIndex() {

        // 1 : 지금 저장소가 활성화 되어 있는 경우.
        if (m_pstStrg[m_nActiveIndex].bActive) {
            // The slot last written is normally still the active one.
            return m_nActiveIndex;
        }

        // 2 : 지금 저장소가 비활성화 되어 있는 경우.
        for (int i = 0; i < 5; ++i) {
            if (m_pstStrg[i].bActive) {
                // Otherwise the first slot flagged active wins.
                return i;
            }
        }

        // 3 : 리턴될 일이 없지만, 리턴값을 0으로 처리
        return 0;
    }


    /// <summary>
    /// 보호 변수 저장. (Set)
    /// </summary>
    /// <param name="pBuff">저장할 변수</param>
    /// <param name="nBuffSize">저장할 변수의 사이즈</param>
    /// <returns>성공여부</returns>
    protected bool SetValue(byte[] pBuff, int nBuffSize)
    {
        // 파라메터에 대한 접근 위반 처리
        if (nBuffSize == 0 || 
            (8 < nBuffSize && m_nTypeSize > nBuffSize )) {
            return false;
        }

        //
        // 새로운 저장소를 획득.
        // 새로 선택된 저장소를 "previous"로 부터 비교시 구분이 쉽도록
        // "m_nOldIndex"에 적절한 값을 설정하여 반환.
        // 이때 "nNewIndex"와 "m_nOldIndex"가 같을 수 있음.
        //
        int nNewIndex, nPreIndex;
        GetStrgIndexToSave(out nNewIndex, out nPreIndex);


        // 데이터 변경
        for (int i = 0; i < m_nTypeSize; ++i) {
            // Only the first m_nTypeSize bytes are encoded, e.g. 4 of the 8 for an int.
            m_pstStrg[nNewIndex].acStorage[i] = (byte)(pBuff[i] ^ m_abyDataXorKey[i]);
        }

        // 새롭게 저장한 저장소가 활성화.
        m_nActiveIndex = nNewIndex;
        m_pstStrg[nNewIndex].bActive = true;

        //
        // 이전 저장소의 가비지 마스크를 원복된 데이타로 할당
        // 매개변수로 들어온 "newIndex와" "oldIndex"가 같은 경우에는 
        // oldIndex에 가비지 데이터 할당을 건너뜀
        //
        if (nNewIndex != nPreIndex) {
            // Overwrites the vacated slot with its garbage bytes so the old encoded value does not
            // stay readable; skipped when the same slot is reused, which would erase the new
            // value.
            Buffer.BlockCopy(m_pstStrg[nPreIndex].acGarbage,0, m_pstStrg[nPreIndex].acStorage, 0, m_nTypeSize);
            m_pstStrg[nPreIndex].bActive = false;
        }

        // 무결성 검사값 설정
        // The checksum covers only the slot just written, and is kept current even while
        // notification is off so that enabling it later does not find a stale value.
        SetIntegrityCheckValue(nNewIndex);

        return true;
    }

    /// <summary>
    /// 보호 변수 불러오기 (Get)
    /// </summary>
    /// <param name="pBuff">불러오는 변수</param>
    /// <param name="nBuffSize">불러오는 변수의 사이즈</param>
    protected void GetValue(byte[] pBuff, int nBuffSize)
    {

        // 파라메터에 대한 접근 위반 처리
        if (nBuffSize == 0 || 
            (8 < nBuffSize && m_nTypeSize > nBuffSize )) {
            return;
        }

        // 현재 활성화 된 저장소의 인덱스를 가져오기.
        int nCurrentActiveIndex = GetCurrentStrgIndex();

        // 무결성 검사.
        if (NotifyEvent.bEnable && !VerifyValue(nCurrentActiveIndex)) 
        {
            // 검증실패
            NotifyEvent.NotifyFalsification();
        }

        // 
        // XOR 디코딩후 리턴.
        // 데이터 타입에 상관없이 항상 [m_nTypeSize]를 사용.
        // 
        for (int i = 0; i < m_nTypeSize; ++i) {
            // Decodes with the same per-byte key used in SetValue; bytes past m_nTypeSize in pBuff
            // are left as the caller set them.
            pBuff[i] = (byte)(m_pstStrg[nCurrentActiveIndex].acStorage[i] ^ m_abyDataXorKey[i]);
        }
    }

    /// <summary>
    /// 무결성 검사 변수 설정 
    /// </summary>
    /// <param name="nActiveIndex">저장할 인덱스</param>
    protected void SetIntegrityCheckValue(int nActiveIndex)
    {
        for (int i = 0; i < m_nTypeSize; ++i) {
            // Checksum is the encoded bytes XORed with one key byte, kept apart from the slots.
            m_acVerifyStorage[i] = (byte)(m_pstStrg[nActiveIndex].acStorage[i] ^ m_byVerifXorKey);
        }
    }

    /// <summary>
    /// 무결성 검사 확인
    /// </summary>
    /// <param name="nActiveIndex">불러오는 인덱스</param>
    /// <returns>검증 결과, 일치 true 불일치 false</returns>
    protected bool VerifyValue(int nActiveIndex)
    {
        byte code;

        for (int i = 0; i < m_nTypeSize; ++i) {
            // Any byte mismatch fails; GetValue then notifies but still returns the decoded value.
            code = (byte)(m_pstStrg[nActiveIndex].acStorage[i] ^ m_byVerifXorKey);
            if (code != m_acVerifyStorage[i]) 
            {
                return false;
            }
        }

        return true;
    }
}
}
